#region Using statements

using System.Collections.Generic;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;

#endregion

namespace WelroLio.Core.ColorObjectSupport
{
    #region Interface

    /// <summary>
    /// Converts a flat collection of colors or non-paginated (e.g. one page) set of colors into <see cref="IColorPage"/>
    /// objects.
    /// </summary>
    public interface IColorPageConverter
    {
        /// <summary>
        /// Converts the specified IPalette to pages.
        /// </summary>
        /// <param name="palette">The palette.</param>
        void ConvertColorsToPages(IPalette palette);

        /// <summary>
        /// Creates pages when colors are not provided as pages.
        /// </summary>
        /// <param name="colors">The colors to page.</param>
        /// <param name="columns">The number of columns per page.</param>
        /// <returns>A list of new pages holding the colors.</returns>
        IList<IColorPage> FlowColorsToPages(IEnumerable<IColor> colors, int columns);
        /// <summary>
        /// This writes pages onto the palette, whereas FlowColorsToPages returns a new list.
        /// </summary>
        void PaginateColorsToPages(IPalette palette, int columns);
    }

    #endregion
}
