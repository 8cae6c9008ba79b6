/*
 * Base window that hides instead of closing. Every Closing event is cancelled and turned into a
 * Hide, so the same instance can be shown again. Each Hide that goes through this class queues the
 * Hidden event through the shared delegate helper, and failures while hiding are logged and
 * swallowed. The explicit IWindow and IFrameworkElement members forward to the underlying Window
 * members.
 */
using System;
using System.Reflection;
using System.Windows;
using log4net;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Core.Utility;

namespace WelroLio.UI.Dialogs
{
    public abstract class BaseHiddenOnCloseDialog : Window, IHidableWindow
    {
        // The program's one delegate helper (it is an injected singleton, no longer a static class).
        private static IDelegateHelper DelegateHelper => WelroLio.Core.Config.InjectionContainerHolder.GetInstance<IDelegateHelper>();

        static readonly ILog Log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;

        /// <summary>
        /// Raised through DelegateHelper.BeginInvoke after the window is hidden, not synchronously
        /// within Hide.
        /// </summary>
        public event Action Hidden;

        protected BaseHiddenOnCloseDialog()
        {
            Closing += OnWindowClosing;
        }

        /// <summary>
        /// Signature matches a routed event handler so that XAML buttons can hide the window
        /// directly.
        /// </summary>
        protected void HideWindow(object sender, System.Windows.RoutedEventArgs e)
        {
            SafeHide();
        }

        void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling the close keeps the window object alive; hiding it gives the user the
            // visual effect of closing.
            e.Cancel = true;
            SafeHide();
        }

        void SafeHide()
        {
            try
            {
                Hide();
            }
            catch (InvalidOperationException ex)
            {
                if (IsLogErrorEnabled)
                {
                    Log.ErrorFormat("Got an error hiding window [{0}], ignoring:{1}{2}", Title, Environment.NewLine, ex);
                }
            }
        }

        /// <summary>
        /// Declared with "new" semantics over Window.Hide. Only calls made through this class's
        /// type, including SafeHide, queue the Hidden notification.
        /// </summary>
        public void Hide()
        {
            base.Hide();
            DelegateHelper.BeginInvoke(Hidden);
        }

        event EventHandler IWindow.Closed
        {
            add
            {
                Closed += value;
            }
            remove
            {
                Closed -= value;
            }
        }

        void IWindow.Show()
        {
            Show();
        }

        bool? IWindow.ShowDialog()
        {
            return ShowDialog();
        }

        /// <summary>
        /// Goes through Close, so the cancel in OnWindowClosing turns it into a hide.
        /// </summary>
        void IWindow.Close()
        {
            Close();
        }

        bool IWindow.Activate()
        {
            return Activate();
        }

        Window IWindow.Owner
        {
            get
            {
                return Owner;
            }

            set
            {
                Owner = value;
            }
        }

        bool IWindow.IsVisible
        {
            get
            {
                return IsVisible;
            }
        }

        event RoutedEventHandler IFrameworkElement.Loaded
        {
            add
            {
                Loaded += value;
            }
            remove
            {
                Loaded -= value;
            }
        }

        object IFrameworkElement.DataContext
        {
            get
            {
                return DataContext;
            }

            set
            {
                DataContext = value;
            }
        }

        System.Windows.Threading.Dispatcher IFrameworkElement.Dispatcher
        {
            get
            {
                return Dispatcher;
            }
        }
    }
}
