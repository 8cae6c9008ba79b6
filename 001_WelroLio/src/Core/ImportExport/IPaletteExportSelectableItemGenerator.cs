/*
 * Builds the color-space items a user can pick when exporting a palette to a file option, turns
 * the picked ones into export items, and gives the default picks.
 */
using WelroLio.Core.ColorObjects;
using System.Collections.Generic;

namespace WelroLio.Core.ImportExport
{
    public interface IPaletteExportSelectableItemGenerator
    {
        IList<IPaletteExportColorSpaceSelectableItem> GetSelectableItems(IPalette palette, FileImportExportOption fileOption);
        IList<PaletteExportColorSpaceItem> GetSelectedItems(IList<IPaletteExportColorSpaceSelectableItem> items);
        IList<PaletteExportColorSpaceItem> GetDefaultSelectedItems(IPalette palette, FileImportExportOption fileOption);
    }
}
