/*
 * Declares the palette and colour commands as shared static RoutedCommand instances, each
 * registered with a name and this class as owner. The commands carry no behaviour: when one is
 * raised, WPF routes it through the element tree to the first matching CommandBinding, and that
 * binding's handler does the work.
 */
using System.Windows.Input;

namespace WelroLio.UI.Command {
    public static class PaletteCommands {
        /// <summary>
        /// The name and owner type only describe the command; bindings match commands by object
        /// identity, so every binding and every source must use these same static instances.
        /// </summary>
        public static readonly RoutedCommand CreatePaletteCommand = new RoutedCommand("CreatePalette", typeof(PaletteCommands));
        public static readonly RoutedCommand BrowsePaletteCommand = new RoutedCommand("BrowsePalette", typeof(PaletteCommands));
        public static readonly RoutedCommand DropPathsCommand = new RoutedCommand("DropPaths", typeof(PaletteCommands));
        public static readonly RoutedCommand ExportPaletteCommand = new RoutedCommand("ExportPalette", typeof(PaletteCommands));
        public static readonly RoutedCommand ExportPaletteStyleGuideCommand = new RoutedCommand("ExportPaletteStyleGuide", typeof(PaletteCommands));
        public static readonly RoutedCommand ImportFileCommand = new RoutedCommand("ImportFile", typeof(PaletteCommands));
        public static readonly RoutedCommand ImportFolderCommand = new RoutedCommand("ImportFolder", typeof(PaletteCommands));
        public static readonly RoutedCommand UploadPaletteCommand = new RoutedCommand("UploadPalette", typeof(PaletteCommands));
        public static readonly RoutedCommand SelectPaletteCommand = new RoutedCommand("SelectPalette", typeof(PaletteCommands));
        /// <summary>
        /// Unlike the rest, this is a writable field typed as ICommand, so any code can assign a
        /// different command to it, and bindings made earlier keep referring to the old one.
        /// </summary>
        public static ICommand AddColorsCommand = new RoutedCommand("AddColors", typeof(PaletteCommands));

        public static readonly RoutedCommand ChangeColorCommand = new RoutedCommand("ChangeColorColor", typeof(PaletteCommands));
        public static readonly RoutedCommand CreateColorCommand = new RoutedCommand("CreateColor", typeof(PaletteCommands));
        public static readonly RoutedCommand DeleteSelectedColorsCommand = new RoutedCommand("DeleteSelectedColors", typeof(PaletteCommands));
        public static readonly RoutedCommand SelectColorCommand = new RoutedCommand("SelectColor", typeof(PaletteCommands));
        public static readonly RoutedCommand SelectColorIndexesCommand = new RoutedCommand("SelectColorIndexes", typeof(PaletteCommands));
        public static readonly RoutedCommand CopyColorsCommand = new RoutedCommand("CopyColors", typeof(PaletteCommands));
        public static readonly RoutedCommand CutColorsCommand = new RoutedCommand("CutColors", typeof(PaletteCommands));
        public static readonly RoutedCommand PasteColorsCommand = new RoutedCommand("PasteColors", typeof(PaletteCommands));

        /// <summary>
        /// Bridging commands; like the others they do nothing unless some element on the route has
        /// a binding for them.
        /// </summary>
        public static readonly RoutedCommand GoToCurrentBridgedColorCommand = new RoutedCommand("GoToCurrentBridgedColor", typeof(PaletteCommands));
        public static readonly RoutedCommand GoToBridgedColorCommand = new RoutedCommand("GoToBridgedColor", typeof(PaletteCommands));
        public static readonly RoutedCommand GenerateBridgePaletteCommand = new RoutedCommand("GenerateBridgePalette", typeof(PaletteCommands));
    }
}
