/*
 * Mirrors the Window surface that the UI code uses: show, modal show, hide, close and activate,
 * the closing and closed events, and the owner, title, icon, dialog result, size and position
 * properties.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace WelroLio.UI.Core
{
    public interface IWindow : IFrameworkElement
    {
        /// <summary>
        /// Closing uses CancelEventHandler, so handlers can cancel the close.
        /// </summary>
        event CancelEventHandler Closing;
        event EventHandler Closed;

        void Show();
        /// <summary>
        /// ShowDialog returns a nullable result in the manner of Window.ShowDialog, whereas Show
        /// returns nothing.
        /// </summary>
        bool? ShowDialog();
        void Hide();
        void Close();
        bool Activate();

        Window Owner
        {
            get;
            set;
        }

        bool IsVisible
        {
            get;
        }

        string Title
        {
            get;
            set;
        }

        ImageSource Icon
        {
            get;
            set;
        }

        bool? DialogResult
        {
            get;
            set;
        }

        double Width
        {
            get;
            set;
        }

        double Height
        {
            get;
            set;
        }

        double Top
        {
            get;
            set;
        }

        double Left
        {
            get;
            set;
        }
    }
}
