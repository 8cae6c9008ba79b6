/*
 * Builds an export view model for one palette and the requested file type.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;

namespace WelroLio.UI.Dialogs
{
    public interface IPaletteExportViewModelFactory
    {
        IPaletteExportViewModel Create(Palette palette, FileImportExportTypes fileType);
    }
}
