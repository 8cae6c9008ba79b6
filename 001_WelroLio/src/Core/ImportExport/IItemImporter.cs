/*
 * A progress-reporting work unit that imports paths as a given palette type. It exposes the root
 * container, the image being imported and its stretch, the count of valid files found, and whether
 * errors or warnings occurred.
 */
using System.Windows.Media;
using WelroLio.Core.Config;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.ImportExport;
using WelroLio.Core.TaskProcessing;

namespace WelroLio.Core.ImportExport
{
    public interface IItemImporter : IBaseWorkUnitProgressModel
    {
        void Configure(string[] paths, ColorObjects.PaletteTypes paletteType);

        ContainerItem RootContainerItem { get; }
        ImageSource CurrentImportedImage { get; }
        Stretch CurrentImportedImageStretch { get; }
        int TotalValidFilesFound { get; }
        bool HasErrorsOrWarnings { get; }
    }
}
