/*
 * Builds palette items from file paths. Load takes the paths and palette type, ProcessNext returns
 * a bool and ProcessAll returns nothing. The properties report the root container, the file count,
 * the current index, the last built items, and any errors or warnings, which can be built into a
 * message.
 */
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.ItemObjectSupport;

namespace WelroLio.Core.ItemObjectSupport
{
    public interface IPaletteItemBuilder
    {
        void Load(string[] paths, PaletteTypes paletteType);

        ContainerItem RootContainerItem { get; }
        int TotalNumberOfFiles { get; }
        int CurrentIndex { get; }
        PaletteItem LastPaletteItem { get; }
        ImagePaletteItem LastImagePaletteItem { get; }
        bool HasErrorsOrWarnings { get; }
        string BuildErrorAndWarningMessage();

        bool ProcessNext();
        void ProcessAll();
    }
}
