/*
 * Extends IFilterable with its group of property filters and an observable collection of the
 * filtered root containers.
 */
using System.Collections.ObjectModel;
using WelroLio.Core.ItemObjects;

namespace WelroLio.Core.Filter
{
    public interface IFilteredContainerItemGenerator : IFilterable
    {
        IPropertyFilterGroup PropertyFilterGroup { get; }
        ObservableCollection<ContainerItem> FilteredRootItems { get; }
    }
}
