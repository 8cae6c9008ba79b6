using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using log4net;

namespace WelroLio.Core.UI
{
    /// <summary>
    /// Keeps the windows that may own dialogs while the application's main window is not set.
    /// </summary>
    public abstract class DialogShowerBase
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;


        protected readonly IDispatcherWrapper _dispatcherWrapper;

        /// <summary>
        /// This is a plain list with no locking, so adds, removes and lookups must run on one
        /// thread.
        /// </summary>
        private readonly List<Window> _availableOwners;

        protected DialogShowerBase(IDispatcherWrapper dispatcherWrapper)
        {
            _dispatcherWrapper = dispatcherWrapper;
            _availableOwners = new List<Window>();
        }

        public void AddAvailableOwnerWindow(Window ownerWindow)
        {
            // Duplicates are allowed and Remove drops one occurrence, so each Add needs its own
            // Remove.
            _availableOwners.Add(ownerWindow);
        }

        public void RemoveAvailableOwnerWindow(Window ownerWindow)
        {
            _availableOwners.Remove(ownerWindow);
        }

        protected Window GetNewWindowOwner()
        {
            // A set main window is returned even when hidden; callers that need a visible owner
            // check IsVisible themselves.
            Window mainWindow = Application.Current.MainWindow;
            if (null == mainWindow)
            {
                // If the splash screen is being shown, the main window hasn't been set yet and assigned to the Application.Current.MainWindow property;
                // when the splash window is the only visible Window no owner is used.
                // Other windows could have been shown without the main window being shown, in that case use that other window as owner (i.e.
                // the TestColors window is shown before the main window in the DigitalBridgeDesigner integrated executable when loading a .cxf file).
                if (Application.Current.Windows.Cast<Window>().Count(window => window.IsVisible) != 1)
                {
                    mainWindow = _availableOwners.LastOrDefault(window => window.IsVisible);
                    if (null == mainWindow && IsLogDebugEnabled)
                        Log.Debug("No owner window was set.");
                }
            }
            return mainWindow;
        }
    }
}
