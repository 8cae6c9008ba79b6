/*
 * Applies one shared size policy, title and icon to application windows and tracks which display
 * they sit on. Configure must run once before any WatchWindow call. Every watched window then gets
 * the same desired size, clamped to screen bounds when it loads, with optional min/max pinning.
 * Closing a window marked as the quit window is turned into a quit request. Each watched window
 * gets its own drag event manager, which is where file drops are switched on.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using WelroLio.Core.Config;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;
using WelroLio.UI.DnD;

namespace WelroLio.UI.Core
{
    [InjectedSingleton]
    public class WindowWatcher : IWindowWatcher
    {
        private readonly IDisplayInfoModel _displayInfoModel;
        private readonly IAppLevelModel _appLevelModel;
        private readonly IAppQuitRequestTracker _appQuitRequestTracker;
        private readonly IInjectionContainer _injectionContainer;
        /// <summary>
        /// Set by Configure; it blocks a second Configure and blocks watching before configuring.
        /// </summary>
        private bool _isConfigured;
        private int _desiredWidth;
        private int _desiredHeight;
        private bool _setMinWidth;
        private bool _setMaxWidth;
        private bool _setMinHeight;
        private bool _setMaxHeight;

        public WindowWatcher(IDisplayInfoModel displayInfoModel, IAppLevelModel appLevelModel, IAppQuitRequestTracker appQuitRequestTracker, IInjectionContainer injectionContainer)
        {
            _displayInfoModel = displayInfoModel;
            _appLevelModel = appLevelModel;
            _appQuitRequestTracker = appQuitRequestTracker;
            _injectionContainer = injectionContainer;
        }

        #region IWindowWatcher

        public void Configure(int desiredWidth, int desiredHeight, bool setMinWidth = false, bool setMaxWidth = false, bool setMinHeight = false, bool setMaxHeight = false)
        {
            if (_isConfigured)
            {
                throw new ApplicationException("Should not attempt to configure with another main window.");
            }
            _isConfigured = true;
            _desiredWidth = desiredWidth;
            _desiredHeight = desiredHeight;
            _setMinWidth = setMinWidth;
            _setMaxWidth = setMaxWidth;
            _setMinHeight = setMinHeight;
            _setMaxHeight = setMaxHeight;
        }

        public void WatchWindow(Window window, bool quitAppOnWindowClose = false, bool supportFileDropInWindow = false)
        {
            if (!_isConfigured)
            {
                throw new ApplicationException("Call Configure before watching any windows.");
            }
            window.Title = _appLevelModel.Title;
            window.Icon = _appLevelModel.AppIcon;

            RegisterListeners(window, quitAppOnWindowClose, supportFileDropInWindow);
        }
        #endregion

        #region private methods

        private void RegisterListeners(Window window, bool quitAppOnWindowClose, bool supportFileDropInWindow)
        {
            window.Loaded += OnWindowLoaded;
            window.LocationChanged += OnWindowLocationChanged;
            if (quitAppOnWindowClose)
            {
                window.Closing += OnWindowClosing;
            }

            // The window must also implement IFrameworkElement or this cast throws; the manager is
            // not kept here, only its file-drop flag is set.
            IDragEventManager dragEventManager = _injectionContainer.GetInstance<IDragEventManager, IFrameworkElement>((IFrameworkElement)window);
            dragEventManager.SupportsFileDrag = supportFileDropInWindow;
        }

        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // The first close is cancelled and turned into a quit request; once the tracker
            // reports that a quit was requested, later closes go through.
            if (!_appQuitRequestTracker.WasQuitRequested)
            {
                e.Cancel = true;
                _appQuitRequestTracker.BeginRequestQuit();
            }
        }

        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            Window window = (Window)sender;
            // DPI is read from the window before the size checks below run.
            _displayInfoModel.SetDpiUsingWpfVisual(window);
            window.Width = _displayInfoModel.CheckWidthForScreenBounds(_desiredWidth);
            window.Height = _displayInfoModel.CheckHeightForScreenBounds(_desiredHeight);
            // Each flag pins that limit to the adjusted size, so setting both min and max width
            // fixes the width, e.g. at 800 if the check returns 800.
            if (_setMinWidth)
            {
                window.MinWidth = window.Width;
            }
            if (_setMaxWidth)
            {
                window.MaxWidth = window.Width;
            }
            if (_setMinHeight)
            {
                window.MinHeight = window.Height;
            }
            if (_setMaxHeight)
            {
                window.MaxHeight = window.Height;
            }
            // A negative left or top, say -20, becomes 0, so the window's top-left corner is not
            // placed past the left or top edge.
            window.Left = Math.Max(0, window.Left);
            window.Top = Math.Max(0, window.Top);
        }

        private void OnWindowLocationChanged(object sender, EventArgs e)
        {
            Window window = (Window)sender;
            _displayInfoModel.SetCurrentDisplayIndexFromCoords(window.Left, window.Top, window.ActualWidth);
        }

        #endregion
    }
}
