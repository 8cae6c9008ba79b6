/*
 * Resolves a PaletteExportViewModel from the injection container, binding fileType by name and the
 * palette by type; the container supplies the other constructor arguments.
 */
namespace WelroLio.UI.Dialogs
{
    using WelroLio.Core.ColorObjects;
    using WelroLio.Core.Config;
    using WelroLio.Core.ImportExport;

    [InjectedSingleton]
    public class PaletteExportViewModelFactory : IPaletteExportViewModelFactory
    {
        public IPaletteExportViewModel Create(Palette palette, FileImportExportTypes fileType)
        {
            return InjectionContainerHolder.With("fileType").EqualTo(fileType).With(palette).GetInstance<PaletteExportViewModel>();
        }
    }
}
