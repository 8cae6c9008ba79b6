using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using log4net;
using WelroLio.Core;
using WelroLio.Core.Activation;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Interop;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Core.Utility;
using WelroLio.UI.Dialogs;

[assembly: log4net.Config.XmlConfigurator(ConfigFile = "log4net.config", Watch = true)]

namespace WelroLio.UI
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        #region Static and Const fields

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        // Avoid call the method if not needed as it will log the statement for every performance-critical access, which results in poor performance
        private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;
        private static readonly bool IsLogInfoEnabled = Log.IsInfoEnabled;

        #endregion Static and Const fields

        #region Static fields

        private static MainWindow _mainWindow;

        private bool _otherInstanceActivated;

        private static bool _errorOccurred;

        private static bool _alreadySerializedData;

        #endregion Static fields

        #region Life cycle

        /// <summary>
        /// Default application start method. This is the first 
        /// method called by the Application class. We can clear the
        /// state library on first call, it's called by the 
        /// Application class only once.
        /// </summary>
        protected override void OnStartup(StartupEventArgs eventsArgs)
        {
            var injectionContainer = new InjectionContainer(new StructureMapContainerImplementation());
            injectionContainer.RegisterSingletonInstance(LogWrapper.CreateLogWrapper());
            injectionContainer.RegisterType<ILogger, ILogWrapper>(false);
            injectionContainer.RegisterContainingAssembly();
            injectionContainer.RegisterCallingAssembly();

            if (IsLogInfoEnabled)
            {
                Log.Info("Starting application ...");
            }

            // The handlers are hooked before anything else, so a failure in argument processing or
            // instance checks still reaches HandleApplicationException.
            DispatcherUnhandledException += OnDispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += OnDomainUnhandledException;

            try
            {
                // Get command starup arguments and check if atleast one exist.
                ProcessArgs(eventsArgs.Args);

                var processUtility = InjectionContainerHolder.GetInstance<IProcessUtility>();
                if (processUtility.IsAnotherInstanceRunning())
                {
                    // This records that a different instance is already running, so this one exits
                    // immediately without starting the UI.
                    _otherInstanceActivated = true;
                    Current.Shutdown();
                    return;
                }

                var conflictingAppResolver = InjectionContainerHolder.GetInstance<IConflictAppResolver>();
                if (!conflictingAppResolver.AllowThisInstanceToStart())
                {
                    if (IsLogInfoEnabled)
                    {
                        Log.Info("Not starting this application because a conflicting app was detected.");
                    }
                    Current.Shutdown();
                    return;
                }

                // StartApp is reached only when this is the sole instance and no conflicting app
                // blocked start-up.
                StartApp();
            }
            catch (Exception exception)
            {
                if (IsLogErrorEnabled)
                {
                    Log.ErrorFormat("Detected application exception in Main: {0}.", exception);
                }
                HandleApplicationException(exception);
            }
        }

        /// <summary>
        /// Causes all application specific resources to use the main
        /// thread's culture, since all business resources are loaded
        /// on the main thread only.
        /// </summary>
        private static void SetMainThreadCulture()
        {
            var cultureUtility = InjectionContainerHolder.GetInstance<ICultureUtility>();
            cultureUtility.SetConfiguredCulture();

            var pluginLoader = InjectionContainerHolder.GetInstance<IPluginLoader>();
            // The plugin is optional. When none is loaded, only the thread culture from
            // cultureUtility applies.
            var resourceCultureConfigurator = pluginLoader.LoadSinglePluginInstance<IResourceCultureConfigurator>(true);
            if (resourceCultureConfigurator != null)
            {
                resourceCultureConfigurator.Configure(cultureUtility.CurrentThreadCulture);
            }
        }

        /// <summary>
        /// Collect the commandline startup args.
        /// </summary>
        private static void ProcessArgs(ICollection<string> args)
        {
            // With no arguments nothing is queued, and the method returns after logging.
            if (args.Count == 0)
            {
                if (IsLogInfoEnabled)
                {
                    Log.Info("Found no startup args");
                }

                return;
            }

            if (IsLogInfoEnabled)
            {
                Log.InfoFormat("Found {0} startup args", args.Count);
            }

            foreach (var path in args)
            {
                if (IsLogInfoEnabled)
                {
                    Log.InfoFormat("Adding path {0} to import queue via startup args", path);
                }

                var appFileUtility = InjectionContainerHolder.GetInstance<IAppFileUtility>();
                var destinationFolder = appFileUtility.GetSpecialAppFolder(SpecialAppFolder.ImportStartViewToSwatchbook);

                // Each argument is queued as-is, with no check that the path exists. Every path
                // goes to the same start-view swatchbook import folder.
                ImportFileFolderWatcher.AddToImportQueue(path, destinationFolder);
            }
        }

        /// <summary>
        /// Will launch the WPF application including the splash screen
        /// and activation scene.
        /// </summary>
        private static void StartApp()
        {
            if (IsLogInfoEnabled)
            {
                var appLevelModel = InjectionContainerHolder.GetInstance<IAppLevelModel>();
                Log.InfoFormat("Starting application [{0}] ...", appLevelModel.ShortProductNameAndVersion);
            }

            // Make sure to do this before running WPF stuff, as any culture set from the main thread
            // will be overriden by the default constructed UI thread culture.
            SetMainThreadCulture();

            // Parts of prism is initialized during startup, parts if we need reinitialization after a crash
            InitPrism();

            // This is registered once for the TextBox class, so every TextBox in the app selects
            // its whole text when it gains focus.
            EventManager.RegisterClassHandler(typeof (TextBox), UIElement.GotFocusEvent,
                new RoutedEventHandler(delegate(object sender, RoutedEventArgs e) { ((TextBox) sender).SelectAll(); }));

            // Create the main window and set visibility as hidden
            _mainWindow = new MainWindow {Visibility = Visibility.Hidden};

            // Remember to shutdown and free resources
            _mainWindow.Closing += OnApplicationClose;

            // Show splash screen
            if (IsLogInfoEnabled)
            {
                Log.Info("Creating splash screen ...");
            }

            // Closing the splash, not the end of ShowSplashDialog, is what moves start-up on:
            // OnSplashClosed runs the activation check and then reveals the main window.
            var splashWindow = new SplashDialog();
            splashWindow.Closed += OnSplashClosed;

            var illuminantFileHandler = InjectionContainerHolder.GetInstance<IIlluminantFileHandler>();
            var illuminantFolderWatcher = InjectionContainerHolder.GetInstance<IIlluminantFolderWatcher>();
            // Start async import directly - the startup settings validation selects all starup import illuminant models
            // and it will contain all illuminants pushed to the startup folder.                                        
            illuminantFolderWatcher.StartProcessingIlluminantQueue();


            if (IsLogInfoEnabled)
            {
                Log.Info("Showing splash screen ...");
            }

            var startupModel = InjectionContainerHolder.GetInstance<IStartupLoadModel>();
            splashWindow.ShowSplashDialog(startupModel);

            if (IsLogInfoEnabled)
            {
                Log.Info("Done with splash screen.");
            }
        }

        private static void InitPrism()
        {
            var prismBootstapper = InjectionContainerHolder.GetInstance<IPrismBootstapper>();
            prismBootstapper.InitializePrism();
        }

        private static bool CheckActivation()
        {
            var activationLogic = InjectionContainerHolder.GetInstance<IActivationLogic>();
            // License has been verified. Activattion has not been carried out.
            if (activationLogic.IsActivated)
            {
                return true;
            }

            // License has been verified. Show activation window.
            var activationModel = InjectionContainerHolder.GetInstance<IActivationViewModel>();
            var activationWindow = new ActivationWindow(activationModel)
                                       {WindowStartupLocation = WindowStartupLocation.CenterScreen, ShowInTaskbar = true};

            activationWindow.ShowDialog();

            // The result is read after the modal dialog closes. That lets activation done inside
            // the window, or a grace state, decide whether the app may run, not only IsActivated.
            return activationLogic.CanRunApplication;
        }

        #endregion Life cycle

        #region Exception handling

        /// <summary>
        /// This is an eventhandler for dispatcher thread specific unhandled exceptions.
        /// </summary>
        private static void OnDispatcherUnhandledException(object sender,
                                                           DispatcherUnhandledExceptionEventArgs e)
        {
            HandleApplicationException(e.Exception);
            // Marking the exception as handled stops WPF from terminating the process.
            // HandleApplicationException itself calls Shutdown after the data is serialized.
            e.Handled = true;
        }

        /// <summary>
        /// This is an eventhandler for application domain wide unhandled exceptions.
        /// </summary>
        private static void OnDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var appExc = e.ExceptionObject as Exception;
            // A non-Exception object thrown from non-CLR code is ignored here. It gets no dialog
            // and no serialization.
            if (appExc == null)
            {
                return;
            }

            HandleApplicationException(appExc);
        }

        /// <summary>
        /// Central place for handling application domain exceptions. Will
        /// Log the exception, show a dialog and close down the application.
        /// Will not rethrow exception. 
        /// </summary>
        private static void HandleApplicationException(Exception appExc)
        {
            // Set first so that OnSplashClosed, if it runs afterwards, will not go on to
            // activation and the main window.
            _errorOccurred = true;
            try
            {
                var appDialogShower = InjectionContainerHolder.GetInstance<IAppDialogShower>();
                if (Current != null)
                {
                    if (IsLogErrorEnabled)
                    {
                        Log.ErrorFormat("Showing blocking error dialog for exception: {0}", appExc);
                    }

                    // Make sure the main dialog is alive, so we dont get into a null deref exception here
                    Current.Dispatcher.SafeDispatch(() => appDialogShower.ShowErrorDialog(Current.MainWindow, appExc));

                    if (IsLogErrorEnabled)
                    {
                        Log.Error("Shutting down application");
                    }

                }
                else
                {
                    if (IsLogErrorEnabled)
                    {
                        Log.ErrorFormat("Showing unparented error dialog for exception: {0}", appExc);
                    }

                    appDialogShower.ShowErrorDialog(null, appExc);
                }
            }
            catch (Exception exception)
            {
                // Reached when the DI container or the custom dialog fails. A plain MessageBox has
                // no dependencies, so the error is still reported.
                if (IsLogErrorEnabled)
                {
                    Log.ErrorFormat("Error in showing error dialog: {0}", exception);
                }

                // For some reason, we could not present the other modal dialogs. Try to show a basic 
                // message box, and let the application die.
                MessageBox.Show(appExc.ToString(), WelroLio.Properties.Resources.SplashDialog_Error, MessageBoxButton.OK, MessageBoxImage.Hand);
                if (IsLogErrorEnabled)
                {
                    Log.Error("Shutting down application");
                }
            }

            // If we managed to show a modal dialog, then forward serialization into a new splash screen.
            if (IsLogInfoEnabled)
            {
                Log.Info("Serializing data before exiting after unhandled crash ...");
            }

            // Serialization runs even if no dialog could be shown. Unsaved data is written out
            // before the shutdown that follows.
            ShowSplashAndSerializedData();


            // Do shut down properly
            if (Current != null)
            {
                Current.Shutdown();
            }
        }

        /// <summary>
        /// The splashdialog will trigger persistens
        /// </summary>
        private static void ShowSplashAndSerializedData()
        {
            // The flag is set before the splash is shown. If serialization throws, a later call
            // therefore does not retry it, and a crash followed by a window close serializes only
            // once.
            if (!_alreadySerializedData)
            {
                _alreadySerializedData = true;

                var startViewLauncher = InjectionContainerHolder.GetInstance<IBrowsePaletteLauncher>();
                startViewLauncher.HideBrowseWindowsAndExecute(delegate
                    {
                        var splashWindow = new SplashDialog();
                        splashWindow.ShowSplashDialog(InjectionContainerHolder.GetInstance<IShutdownLoadModel>());                        
                    }, false);
            }
        }

        

        #endregion Exception handling

        #region Window handling

        private static void OnApplicationClose(object sender, CancelEventArgs e)
        {
            // All async methods should have been completed, now wait for
            // derived application threads to die
            var threadCounter = InjectionContainerHolder.GetInstance<IThreadCounter>();
            // This loop blocks the UI thread until every counted worker thread has finished. If
            // the counter never reaches zero, the close never completes, because there is no
            // timeout.
            while (threadCounter.Counter > 0)
            {
                Thread.Sleep(50);
            }

            // Serialize all data
            if (IsLogInfoEnabled)
            {
                Log.Info("Serializing data before exiting ...");
            }

            // This is guarded by _alreadySerializedData, so a close that follows a crash handler
            // that already serialized will not show a second shutdown splash.
            ShowSplashAndSerializedData();
        }

        private static void OnSplashClosed(object sender, EventArgs e)
        {
            // Show activation form
            try
            {
                // If the crash handler ran while the splash was up, the main window stays hidden
                // and activation is skipped. The app is left to shut down instead.
                if (!_errorOccurred)
                {
                    if (!CheckActivation())
                    {
                        // A failed or cancelled activation is recorded as an error so that later
                        // code treats the run as failed, and the main window is never made
                        // visible; the hidden main window would keep the program running, so it
                        // shuts down.
                        _errorOccurred = true;
                        Current.Shutdown();
                        return;
                    }

                    _mainWindow.SetStartupResolution();
                    _mainWindow.Visibility = Visibility.Visible;
                }
            }
            catch
            {
                // Fail silently, app will not start
            }
        }

        #endregion Window handling

        /// <summary>
        /// Called on application exit
        /// </summary>
        /// <param name="e">Trigger event args</param>
        protected override void OnExit(ExitEventArgs e)
        {
            // Restart any conflicting instances that were stopped at startup
            var conflictAppResolver = InjectionContainerHolder.GetInstance<IConflictAppResolver>();
            // This runs on every exit, including the early shutdowns for a second instance or a
            // conflict.
            conflictAppResolver.RestartPreviouslyKilledInstances();
        }
    }
}
