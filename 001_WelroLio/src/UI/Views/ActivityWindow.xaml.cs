/*
 * Shows the activity list in a window and meets IActivityView by forwarding each IWindow and
 * IFrameworkElement member explicitly to the window's own member of the same name. Code that holds
 * only the interface therefore reads and changes the real window state and subscribes to its real
 * events. The list's view model comes from the child control built by the XAML and is not created
 * here.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using WelroLio.UI.Core;

namespace WelroLio.UI.Views
{
    public partial class ActivityWindow : IActivityView
    {
        public ActivityWindow()
        {
            // InitializeComponent builds the XAML content and assigns _activityListControl, which
            // ActivityListViewModel reads on every access.
            InitializeComponent();
        }

        /// <summary>
        /// Returns the child control's current view model on each read instead of keeping a copy.
        /// </summary>
        public IActivityListViewModel ActivityListViewModel => _activityListControl.ActivityListViewModel;

        #region IWindow members

        /// <summary>
        /// Handlers added here go on the window's own Closing event, so a handler that sets
        /// e.Cancel to true stops the close.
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

        /// <summary>
        /// Setting this through the interface behaves as it does on the window: for a window opened
        /// with ShowDialog, it closes the window.
        /// </summary>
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
