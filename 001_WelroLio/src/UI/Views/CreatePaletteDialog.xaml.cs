/*
 * Shows the palette-creation dialog, puts keyboard focus in the palette name box once loaded, and
 * meets ICreatePaletteView by forwarding each IWindow and IFrameworkElement member explicitly to
 * the window member of the same name. Because the implementation is explicit, these members stay
 * off the class's public surface while interface holders can still drive position, owner, dialog
 * result and events.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using WelroLio.UI.Core;

namespace WelroLio.UI.Views
{
    public partial class CreatePaletteDialog : ICreatePaletteView
    {
        public CreatePaletteDialog()
        {
            InitializeComponent();
            // Focus waits for Loaded so the name box is part of the shown window when it takes
            // keyboard focus.
            Loaded += delegate { _paletteName.Focus(); };
        }

        #region IWindow members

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
        /// Assigning DialogResult on a window not opened with ShowDialog throws
        /// InvalidOperationException, just as it would on the window directly.
        /// </summary>
        bool? IWindow.DialogResult
        {
            get { return DialogResult; }
            set { DialogResult = value; }
        }

        /// <summary>
        /// Top and Left carry the window's own position values in device-independent units.
        /// </summary>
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

        /// <summary>
        /// Returns the live CommandBindings collection, so bindings added through the interface
        /// take effect on this window.
        /// </summary>
        CommandBindingCollection IFrameworkElement.CommandBindings => CommandBindings;

        Cursor IFrameworkElement.Cursor
        {
            get { return Cursor; }
            set { Cursor = value; }
        }

        #endregion
    }
}
