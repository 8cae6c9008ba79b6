/*
 * Adds show, hide, close and activate calls, Owner, IsVisible, Title and a Closed event to
 * IFrameworkElement, all matching WPF Window signatures.
 */
using System;
using System.Windows;

namespace WelroLio.Core.UI
{
    public interface IWindow : IFrameworkElement
    {
        event EventHandler Closed;

        void Show();
        Nullable<bool> ShowDialog();
        void Hide();
        void Close();
        bool Activate();

        Window Owner { get; set; }
        bool IsVisible { get; }
        string Title { get; }
    }
}
