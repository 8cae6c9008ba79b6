/*
 * Hosts the waiting dialog for the extracted-colors bridging work and meets
 * IBridgeExtractedColorsView by forwarding each IWindow and IFrameworkElement member explicitly to
 * the window member of the same name. Its only behaviour of its own is starting the wait animation
 * once the window has loaded. Closing and results are driven through the interface by
 * BridgeExtractedColorsViewModel, which subscribes to Closing and calls Close.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using WelroLio.UI.Core;

namespace WelroLio.UI.Views
{
    public partial class BridgeExtractedColorsDialog : IBridgeExtractedColorsView
    {
        public BridgeExtractedColorsDialog()
        {
            InitializeComponent();
            // The animation is switched on in Loaded, not right after InitializeComponent, so it
            // starts only once the window is shown.
            Loaded += delegate { WaitControl.IsAnimationActive = true; };
        }

        #region IWindow members

        /// <summary>
        /// Subscribers get the window's own Closing event; the view model's handler uses it to mark
        /// the work cancelled when the user closes early.
        /// </summary>
        event CancelEventHandler IWindow.Closing
        {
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

        /// <summary>
        /// Drop and the other drag events fire only when AllowDrop is true on the element under the
        /// pointer.
        /// </summary>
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

        /// <summary>
        /// Exposing the window's Dispatcher lets interface users marshal work onto the thread that
        /// owns this window.
        /// </summary>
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
