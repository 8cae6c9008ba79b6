/*
 * A window contract that also raises a parameterless Hidden event.
 */
using System;

namespace WelroLio.UI.Core
{
    public interface IHidableWindow : IWindow, IFrameworkElement
    {
        event Action Hidden;
    }
}
