/*
 * Hooks application-level commands to one window. The constructor stores its services and adds a
 * CommandBinding per command to that window, so commands raised in it or routed up to it reach
 * these handlers. Every handler marks the event handled to end routing, then opens a URL, launches
 * a tools app, toggles a browse tool window or shows a dialog. Dialog-style actions run inside
 * HideBrowseWindowsAndExecute, and printing is passed on to the window's standard Print command.
 */
using System.Windows;
using System.Windows.Input;
using WelroLio.Core;
using WelroLio.Core.Config;
using WelroLio.Core.Update;
using WelroLio.Core.Utility;
using WelroLio.Core.Web;
using WelroLio.UI.Dialogs;
using WelroLio.Core.UI;
using WelroLio.UI.Core;

namespace WelroLio.UI.Command {
    public class UICommandHandler {
        /// <summary>
        /// The window whose bindings receive these handlers; it also owns the dialogs opened here
        /// and is the target of the forwarded Print command.
        /// </summary>
        private readonly Window _targetWindow;
        private readonly IProcessUtility _processUtility;
        private readonly IAppLevelModel _appLevelModel;
        private readonly IBrowsePaletteLauncher _browsePaletteLauncher;
        private readonly IOptionsModel _optionsModel;
        private readonly IUrlLogic _urlLogic;
        private readonly IUpdateCheckModel _updateCheckModel;
        private readonly IHelpDocShower _helpDocShower;
        private readonly IAppQuitViewModel _appQuitViewModel;

        public UICommandHandler(Window targetWindow, IProcessUtility processUtility, IAppLevelModel appLevelModel, 
                IBrowsePaletteLauncher browsePaletteLauncher, IOptionsModel optionsModel, IUrlLogic urlLogic, 
                IUpdateCheckModel updateCheckModel, IHelpDocShower helpDocShower, IAppQuitViewModel appQuitViewModel) {

            _targetWindow = targetWindow;
            _processUtility = processUtility;
            _appLevelModel = appLevelModel;
            _browsePaletteLauncher = browsePaletteLauncher;
            _optionsModel = optionsModel;
            _urlLogic = urlLogic;
            _updateCheckModel = updateCheckModel;
            _helpDocShower = helpDocShower;
            _appQuitViewModel = appQuitViewModel;

            // Registration happens at construction, so the handler works as soon as it exists;
            // nothing here removes the bindings again.
            RegisterCommandListeners();
        }

        private void RegisterCommandListeners() {
            // Only StartPrint has its own CanExecute handler; for bindings with just an Executed
            // handler, WPF's CommandBinding reports the command as executable once it reaches this
            // window.
            CommandBindingCollection bindings = _targetWindow.CommandBindings;

            bindings.Add(new CommandBinding(UICommands.ActivateProductCommand, ActivateProductCommand_Executed));
            bindings.Add(new CommandBinding(UICommands.CheckForUpdatesCommand, CheckForUpdatesCommandCommand_Executed));
            bindings.Add(new CommandBinding(UICommands.LaunchDisplayCalibrationCommand, LaunchDisplayCalibrationCommand_Executed));
            bindings.Add(new CommandBinding(UICommands.LaunchHelpLocalDocumentCommand, LaunchHelpLocalDocumentCommand_Executed));
            bindings.Add(new CommandBinding(UICommands.LaunchHelpMainUrlCommand, LaunchHelpMainUrlCommand_Executed));
            bindings.Add(new CommandBinding(UICommands.LaunchHelpWelcomeUrlCommand, LaunchHelpWelcomeUrlCommand_Executed));
            bindings.Add(new CommandBinding(UICommands.LaunchPrinterCalibrationCommand, LaunchPrinterCalibrationCommand_Executed));
            bindings.Add(new CommandBinding(UICommands.LaunchPortalCommand, LaunchPortalCommand_Executed));
            bindings.Add(new CommandBinding(UICommands.OptionsCommand, OptionsCommand_Executed));
            bindings.Add(new CommandBinding(UICommands.QuitCommand, QuitCommand_Executed));
            bindings.Add(new CommandBinding(UICommands.ShowAboutCommand, ShowAboutCommand_Executed));
            bindings.Add(new CommandBinding(UICommands.ShowWelcomeCommand, ShowWelcomeCommand_Executed));
            
            bindings.Add(new CommandBinding(UICommands.StartPrintCommand, StartPrintCommand_Executed, StartPrint_CanExecute));

            bindings.Add(new CommandBinding(UICommands.ShowRelationsCommand, ShowRelationsCommand_Executed));
            bindings.Add(new CommandBinding(UICommands.ShowColorSimulationCommand, ShowColorSimulationCommand_Executed));
            bindings.Add(new CommandBinding(UICommands.ShowColorTagsCommand, ShowColorTagsCommand_Executed));
            bindings.Add(new CommandBinding(UICommands.ShowLibrary3DCloudCommand, ShowLibrary3DCloudCommand_Executed));
            bindings.Add(new CommandBinding(UICommands.ShowLibrary3DBookCommand, ShowLibrary3DBookCommand_Executed));
        }

        private void CheckForUpdatesCommandCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            // Marking the event handled stops it from reaching bindings further up the element
            // tree.
            e.Handled = true;
            // The update check runs with the browse windows hidden, like the other dialog-style
            // actions in this class.
            _browsePaletteLauncher.HideBrowseWindowsAndExecute(() => {
                _updateCheckModel.CheckAndNotifyOfUpdate();
            });
        }

        private void LaunchDisplayCalibrationCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            e.Handled = true;
            // The same printer-profile flag that gates LaunchPrinterCalibrationCommand_Executed
            // decides which app name the display calibration launch uses.
            string applicationName = _appLevelModel.IsPrinterProfileAllowed ? "MonitorCalibration" : "Calibration";
            _processUtility.LaunchToolsApp(applicationName);
        }

        private void LaunchHelpLocalDocumentCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            e.Handled = true;
            _helpDocShower.ShowHelp();
        }

        private void LaunchHelpMainUrlCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            e.Handled = true;
            _processUtility.LaunchUrl(_urlLogic.HelpMainUrl);
        }

        private void LaunchHelpWelcomeUrlCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            e.Handled = true;
            // The page name comes from the command parameter; a parameter that is not a string
            // becomes null and is still passed to BuildHelpPageUrl.
            var page = e.Parameter as string;
            _processUtility.LaunchUrl(_urlLogic.BuildHelpPageUrl(page));
        }

        private void LaunchPrinterCalibrationCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            e.Handled = true;

            const string applicationName = "PrinterCalibration";

            // Without printer profile permission the command does nothing and gives no feedback,
            // though it is still marked handled.
            if (_appLevelModel.IsPrinterProfileAllowed) {
                _processUtility.LaunchToolsApp(applicationName);
            }
        }

        private void LaunchPortalCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            e.Handled = true;
            _processUtility.LaunchUrl(_urlLogic.PortalMainUrl);
        }

        private void OptionsCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            e.Handled = true;
            _browsePaletteLauncher.HideBrowseWindowsAndExecute(() => {
                // The dialog is owned by the target window and shown modally, so the action
                // returns only after the dialog closes.
                var dialog = new OptionsDialog { Owner = _targetWindow };
                dialog.ShowDialog();
            });
        }

        private void QuitCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            e.Handled = true;

            // Quitting is delegated to the quit view model's command with a null parameter.
            _appQuitViewModel.QuitCommand.Execute(null);
        }

        private void ActivateProductCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            e.Handled = true;
            _browsePaletteLauncher.HideBrowseWindowsAndExecute(() => {
                // The activation view is resolved from the injection container on each run rather
                // than held in a field, and it is owned by the target window before being shown
                // modally.
                var activateWindow = InjectionContainerHolder.GetInstance<IActivationView>();
                activateWindow.Owner = _targetWindow;
                activateWindow.ShowDialog();
            });
        }

        private void ShowAboutCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            e.Handled = true;
            _browsePaletteLauncher.HideBrowseWindowsAndExecute(ShowAboutDialog);
        }

        private void ShowAboutDialog() {
            // The about box (UI/Views) is shown through its view model, owned by the main window.
            InjectionContainerHolder.GetInstance<IAppDialogShower>().ShowAboutDialog();
        }

        private void ShowColorSimulationCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            e.Handled = true;
            // Tool windows are toggled directly, without the browse windows being hidden first as
            // they are for the dialog actions.
            _browsePaletteLauncher.ShowOrHideColorSimulation();
        }

        private void ShowRelationsCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            e.Handled = true;
            _browsePaletteLauncher.ShowOrHideRelations();
        }

        private void ShowLibrary3DCloudCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            e.Handled = true;
            _browsePaletteLauncher.ShowOrHide3DCloud();
        }

        private void ShowLibrary3DBookCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            e.Handled = true;
            _browsePaletteLauncher.ShowOrHide3DBook();
        }

        private void ShowColorTagsCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            e.Handled = true;
            _browsePaletteLauncher.ShowOrHideColorTags();
        }

        private void ShowWelcomeCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            e.Handled = true;
            _browsePaletteLauncher.HideBrowseWindowsAndExecute(() => {
                // The welcome window receives the options model along with its owner.
                WelcomeWindow.ShowWelcomeWindow(_targetWindow, _optionsModel);
            });
        }

        private void StartPrint_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.Handled = true;
            // Availability mirrors whatever answers ApplicationCommands.Print for the target
            // window, so printing is enabled only where some binding on that route supports it.
            e.CanExecute = ApplicationCommands.Print.CanExecute(null, _targetWindow);
        }

        private void StartPrintCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            e.Handled = true;
            _browsePaletteLauncher.HideBrowseWindowsAndExecute(() => {
                // The standard Print command is raised again on the target window and runs with
                // the browse windows hidden.
                ApplicationCommands.Print.Execute(null, _targetWindow);
            });
        }
    }
}
