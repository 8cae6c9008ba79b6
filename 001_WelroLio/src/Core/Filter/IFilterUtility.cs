using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using System.Collections.Generic;

namespace WelroLio.Core.Filter
{
    /// <summary>
    /// Filtering changes the palette in place by removing the hidden pages and colors, so the
    /// caller must keep the out lists to be able to restore them.
    /// </summary>
    public interface IFilterUtility
    {
        /// <summary>
        /// Hides color pages and colors in the specified palette based on the filterTerm passed.
        /// The hide means that the items in the palette are removed and moved to the returned list of items,
        /// these can be added back to the palette by calling UpdatePageHidden and UpdateColorHidden on IItem.
        /// </summary>
        /// <param name="palette">The colors and pages to be checked for the hide flag</param>
        /// <param name="filterTerm">The term used to decide which pages are to be hidden.</param>
        /// <param name="filteredPages">output list of pages that were hidden and removed from the palette</param>
        /// <param name="filteredColors">output list of colors that were hidden and removed from the palette</param>
        void FilterColorPages(IPalette palette, string filterTerm, out IList<IColorPage> filteredPages, out IList<IColor> filteredColors);
    }
}
