/*
 * Declares the palette filter state. ApplyFilter sets it all at once from a palette, a term, pages
 * and colors, and ResetFilter clears it.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Models
{
    public interface IPaletteFilterModel
    {
        bool IsFilterInEffect { get; }
        IPalette FilteredPalette { get; }
        string FilterTerm { get; }
        IList<IColorPage> FilteredColorPages { get; }
        IList<IColor> FilteredColors { get; }
        void ApplyFilter(IPalette filteredPalette, string filterTerm, IList<IColorPage> filteredPages, IList<IColor> filteredColors);
        void ResetFilter();
    }
}
