/*
 * Window base class that turns close requests into hides unless closing is explicitly allowed, and
 * raises Hidden after each hide. The constructor takes a delegate helper from the injection
 * container and a logger, then hooks OnWindowClosing to Closing. OnWindowClosing either blocks the
 * close, lets it through, or cancels it and hides through SafeHide, which logs and swallows
 * InvalidOperationException. The explicit IWindow and IFrameworkElement members forward to the
 * window's own members.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using WelroLio.UI.Core;

namespace WelroLio.UI.Views
{
    public class ModelReferencingHidableWindowBase : ModelReferencingWindowBase, IModelReferencingHidableWindow
    {
        /// <summary>
        /// Raised only by this class's Hide; a call made through a Window-typed reference runs the
        /// base Hide and skips it, because Hide is redeclared with new and not overridden.
        /// </summary>
        public event Action Hidden;

        private readonly IDelegateHelper _delegateHelper;
        private readonly ILogger _logger;

        protected ModelReferencingHidableWindowBase()
        {
            // The constructor takes no arguments, so the helper is fetched from the container
            // here.
            _delegateHelper = InjectionContainerHolder.GetInstance<IDelegateHelper>();
            _logger = LogWrapper.CreateLogWrapper();

            // IsCloseAllowed starts false, so by default the close button hides the window instead
            // of closing it.
            IsHideAllowed = true;

            // Setup close feature...
            Closing += OnWindowClosing;
        }

        public bool IsHideAllowed { get; set; }

        public bool IsCloseAllowed { get; set; }

        /// <summary>
        /// Used to handle the close X button in the caption
        /// </summary>
        protected void HideWindow(object sender, RoutedEventArgs e)
        {
            SafeHide();
        }

        /// <summary>
        /// The checks run in order: IsHideAllowed false cancels every close even when
        /// IsCloseAllowed is true. Example: hide allowed and close not allowed means the close is
        /// cancelled and the window hidden.
        /// </summary>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            if (!IsHideAllowed)
            {
                e.Cancel = true;
                return;
            }

            if (IsCloseAllowed)
            {
                return;
            }

            e.Cancel = true;
            SafeHide();
        }

        private void SafeHide()
        {
            try
            {
                Hide();
            }
            catch (InvalidOperationException ex)
            {
                // If base Hide throws, Hidden is not raised; the error is logged with the window
                // title and kept from escaping the close or click handler.
                _logger.ErrorFormat("Got an error hiding window [{0}], ignoring:{1}{2}", Title, Environment.NewLine, ex);
            }
        }

        public new void Hide()
        {
            base.Hide();
            // Hidden is raised after the base hide completes, so handlers see the window already
            // hidden; the event goes through the delegate helper and is not called directly.
            _delegateHelper.Invoke(Hidden);
        }

        #region IHidableWindow members - subclasses should provide their own partial implementation of this interface...
        // NOT because C# doesn't allow multi-inheritance
        // But to allow multi-part separation of the pieces for better maintainability.

        event CancelEventHandler IWindow.Closing
        {
            // Handlers added here run after OnWindowClosing, which was attached in the
            // constructor, so they may see e.Cancel already set by it.
            add { Closing += value; }
            remove { Closing -= value; }
        }

        event EventHandler IWindow.Closed
        {
            add { Closed += value; }
            remove { Closed -= value; }
        }

        Window IWindow.Owner
        {
            get { return Owner; }
            set { Owner = value; }
        }

        bool IWindow.IsVisible => IsVisible;

        ImageSource IWindow.Icon
        {
            get { return Icon; }
            set { Icon = value; }
        }

        bool? IWindow.DialogResult
        {
            get { return DialogResult; }
            set { DialogResult = value; }
        }

        double IWindow.Top
        {
            get { return Top; }
            set { Top = value; }
        }

        double IWindow.Left
        {
            get { return Left; }
            set { Left = value; }
        }

        event RoutedEventHandler IFrameworkElement.Loaded
        {
            add { Loaded += value; }
            remove { Loaded -= value; }
        }

        event DragEventHandler IFrameworkElement.DragEnter
        {
            add { DragEnter += value; }
            remove { DragEnter -= value; }
        }

        event DragEventHandler IFrameworkElement.DragOver
        {
            add { DragOver += value; }
            remove { DragOver -= value; }
        }

        event DragEventHandler IFrameworkElement.DragLeave
        {
            add { DragLeave += value; }
            remove { DragLeave -= value; }
        }

        event DragEventHandler IFrameworkElement.Drop
        {
            add { Drop += value; }
            remove { Drop -= value; }
        }

        object IFrameworkElement.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }

        System.Windows.Threading.Dispatcher IFrameworkElement.Dispatcher => Dispatcher;

        System.Windows.Input.CommandBindingCollection IFrameworkElement.CommandBindings => CommandBindings;

        System.Windows.Input.Cursor IFrameworkElement.Cursor
        {
            get { return Cursor; }
            set { Cursor = value; }
        }

        #endregion
    }
}
