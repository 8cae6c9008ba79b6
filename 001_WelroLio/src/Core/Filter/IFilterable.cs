using WelroLio.Core.ItemObjects;
using WelroLio.Core.Filter;

namespace WelroLio.Core.Filter
{
    public interface IFilterable
    {
        /// <summary>
        /// Filter results are placed in the results root; the params are the roots being filtered.
        /// </summary>
        void Configure(ContainerItem filterResultsRootContainer, params ContainerItem[] filterableRootItems);
        bool IsContainerStructureRetained { get; set; }  // if true, only filter out the items, and leave the rest of the container structure. If false, create an all-items container.
        /// <summary>
        /// Set-only: a hint for which item to select after filtering.
        /// </summary>
        IItem PreferredItemToSelect { set; }

        void ApplyFilter();
    }
}
