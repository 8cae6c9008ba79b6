/*
 * Declares the WPF routed commands that menus, buttons and key bindings across the application can
 * bind to. Each is a RoutedCommand whose name string matches its field and whose owner type is
 * this class. The commands hold no behavior themselves: invoking one routes through the element
 * tree until an element with a CommandBinding for that command handles it, so whatever responds
 * must register such a binding along the route.
 */
using System.Windows.Input;

namespace WelroLio.UI.Command
{
    /// <summary>
    /// Static and never instantiated, so each command exists once for the whole process.
    /// </summary>
    public static class UICommands
    {
        #region Public Members

        /// <summary>
        /// Static readonly matters: a CommandBinding matches a command by instance, not by its name
        /// string, so every binding and invoker must use these same objects.
        /// </summary>
        public static readonly RoutedCommand ActivateProductCommand = new RoutedCommand("ActivateProductCommand", typeof(UICommands));
        public static readonly RoutedCommand CheckForUpdatesCommand = new RoutedCommand("CheckForUpdatesCommand", typeof(UICommands));
        public static readonly RoutedCommand FullScreenToggleCommand = new RoutedCommand("FullScreenToggleCommand", typeof(UICommands));
        public static readonly RoutedCommand LaunchDisplayCalibrationCommand = new RoutedCommand("LaunchDisplayCalibrationCommand", typeof(UICommands));
        public static readonly RoutedCommand LaunchHelpLocalDocumentCommand = new RoutedCommand("LaunchHelpLocalDocumentCommand", typeof(UICommands));
        public static readonly RoutedCommand LaunchHelpMainUrlCommand = new RoutedCommand("LaunchHelpMainUrlCommand", typeof(UICommands));
        public static readonly RoutedCommand LaunchHelpWelcomeUrlCommand = new RoutedCommand("LaunchHelpWelcomeUrlCommand", typeof(UICommands));
        public static readonly RoutedCommand LaunchPrinterCalibrationCommand = new RoutedCommand("LaunchPrinterCalibrationCommand", typeof(UICommands));
        public static readonly RoutedCommand LaunchPortalCommand = new RoutedCommand("LaunchPortalCommand", typeof(UICommands));
        public static readonly RoutedCommand OptionsCommand = new RoutedCommand("OptionsCommand", typeof(UICommands));
        public static readonly RoutedCommand QuitCommand = new RoutedCommand("QuitCommand", typeof(UICommands));
        public static readonly RoutedCommand ShowAboutCommand = new RoutedCommand("ShowAboutCommand", typeof(UICommands));
        public static readonly RoutedCommand ShowWelcomeCommand = new RoutedCommand("ShowWelcomeCommand", typeof(UICommands));
        public static readonly RoutedCommand StartPrintCommand = new RoutedCommand("StartPrintCommand", typeof(UICommands));
        public static readonly RoutedCommand ShowRelationsCommand = new RoutedCommand("ShowRelationsCommand", typeof(UICommands));
        public static readonly RoutedCommand ShowColorSimulationCommand = new RoutedCommand("ShowColorSimulationCommand", typeof(UICommands));
        public static readonly RoutedCommand ShowColorTagsCommand = new RoutedCommand("ShowColorTagsCommand", typeof(UICommands));
        public static readonly RoutedCommand ShowLibrary3DCloudCommand = new RoutedCommand("ShowLibrary3DCloudCommand", typeof(UICommands));
        public static readonly RoutedCommand ShowLibrary3DBookCommand = new RoutedCommand("ShowLibrary3DBookCommand", typeof(UICommands));

        #endregion
    }
}
