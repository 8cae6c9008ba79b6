/*
 * Shows a blocking splash window that drives a work model one unit at a time and closes itself
 * when the work ends. ShowSplashDialog must supply the model before the window loads, because
 * Loaded subscribes to its errors and queues Begin. Begin starts the work. Then BeginNext, Next
 * and UpdateUIAfter repeat: BeginNext shows the current message, Next runs a unit through
 * DelegateHelper.BeginInvoke, and UpdateUIAfter does the UI-side part of the work. Error messages
 * from the model appear in a modal dialog, and Next waits for that dialog to finish before the
 * next unit runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using log4net;
using WelroLio.Core;
using WelroLio.Core.Config;
using WelroLio.Core.TaskProcessing;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Core.Utility;

namespace WelroLio.UI.Dialogs
{
    public partial class SplashDialog : Window, IDisposable
    {
        // The program's one delegate helper (it is an injected singleton, no longer a static class).
        private static IDelegateHelper DelegateHelper => InjectionContainerHolder.GetInstance<IDelegateHelper>();

        private static readonly log4net.ILog Log =
            log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Both logging levels are read once, when the type is initialised, so later changes to the
        /// log configuration do not affect these checks.
        /// </summary>
        private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;
        private static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;


        private bool _disposed;
        private TextBlock _loadingTextBlock;
        private IBaseWorkProgressModel _loadModel;
        private bool _allowClose;
        /// <summary>
        /// This flag is true only while the error message dialog is open. Next reads it to hold off
        /// processing until the dialog has finished.
        /// </summary>
        private bool _showingErrorMessage;

        public SplashDialog()
        {
            SetValue(SharedResources.UsesDefaultResourceProperty, true);
            InitializeComponent();

            Loaded += SplashDialog_Loaded;
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                if (IsLogDebugEnabled) Log.Debug("SplashDialog: Disposing");
                Loaded -= SplashDialog_Loaded;

                _loadModel.WorkErrorMessage -= OnWorkErrorMessage;

                _disposed = true;
            }
        }

        private void SplashDialog_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsLogDebugEnabled) Log.Debug("SplashDialog: Starting loaded processing");

            var displayInfoModel = InjectionContainerHolder.GetInstance<IDisplayInfoModel>();
            // The DPI is taken from this window once it is loaded, which is the first point where
            // the window has a visual to measure.
            displayInfoModel.SetDpiUsingWpfVisual(this);

            if (IsLogDebugEnabled) Log.Debug("SplashDialog: Finding template elements");
            // The text block is looked up in the window template by name. BeginNext writes the
            // work message into it on every step.
            _loadingTextBlock = Template.FindName("_loadingTextBlock", this) as TextBlock;

            if (IsLogDebugEnabled) Log.Debug("SplashDialog: Subscribing to WorkErrorMessage");
            // The subscription happens here, not in the constructor, because _loadModel is only
            // set by ShowSplashDialog, which runs just before ShowDialog raises Loaded.
            _loadModel.WorkErrorMessage += OnWorkErrorMessage;

            if (IsLogDebugEnabled) Log.Debug("SplashDialog: Dispatcher.BeginInvoke of Begin");
            Dispatcher.SafeDispatch(new Action(Begin), true);
        }

        public void ShowSplashDialog(IBaseWorkProgressModel loadModel)
        {
            // _allowClose is reset on every showing, so the window cannot be closed until
            // UpdateUIAfter sees the work finish.
            _loadModel = loadModel;
            _allowClose = false;

            if (IsLogDebugEnabled) Log.Debug("Showing splash dialog and blocking ...");
            ShowDialog();
            if (IsLogDebugEnabled) Log.Debug("Done showing splash dialog and blocking.");
        }

        private void OnWorkErrorMessage(string errorMessage)
        {
            if (IsLogErrorEnabled) Log.ErrorFormat("SplashDialog: OnWorkErrorMessage: {0}", errorMessage);
            Dispatcher.SafeDispatch(new Action(() =>
                {
                    _showingErrorMessage = true;
                    try
                    {
                        IDialogShower dialogShower = InjectionContainerHolder.GetInstance<IDialogShower>();
                        dialogShower.ShowMessageDialog(this, Properties.Resources.SplashDialog_Error, errorMessage,
                                                       MessageBoxImage.Hand);
                    }
                    finally
                    {
                        _showingErrorMessage = false;
                    }
                }));
        }

        private void Begin()
        {
            if (IsLogDebugEnabled) Log.Debug("SplashDialog: Starting work (Begin)");
            _loadModel.StartWork();
            // BeginNext is queued rather than called directly, so StartWork returns before the
            // first message and the first unit begin.
            Dispatcher.SafeDispatch(new Action(BeginNext), true);
        }

        private void BeginNext()
        {
            if (IsLogDebugEnabled) Log.Debug("SplashDialog: Starting work (BeginNext)");
            _loadingTextBlock.Text = _loadModel.WorkMessage;
            DelegateHelper.BeginInvoke(new Action(Next));
        }

        private void Next()
        {
            // allow possible modal error dialog to process before next
            while (_showingErrorMessage)
            {
                // keep trying
            }

            bool continueProcessing = _loadModel.ProcessNextWorkUnit();

            Dispatcher.SafeDispatch(new Action<bool>(UpdateUIAfter), true, continueProcessing);
        }

        private void UpdateUIAfter(bool continueProcessing)
        {
            // ProcessWorkOnUIThread runs first, so it is called even after the background step
            // returns false. For example, background true and UI true loops back to BeginNext,
            // while background false or UI false ends the splash.
            continueProcessing = _loadModel.ProcessWorkOnUIThread() && continueProcessing;
            if (continueProcessing)
            {
                BeginNext();
            }
            else
            {
                // _allowClose must be set before DialogResult, because setting DialogResult closes
                // the window and OnClosing would otherwise cancel that close.
                _allowClose = true;
                DialogResult = true;
                Hide();
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (!_allowClose)
            {
                // Any close attempt made before the work ends, such as the user closing the
                // window, is cancelled here.
                e.Cancel = true;
            }
        }
    }
}
