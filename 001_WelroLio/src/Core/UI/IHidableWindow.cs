/*
 * Adds a parameterless Hidden event on top of every IWindow member.
 */
using System;

namespace WelroLio.Core.UI
{
    public interface IHidableWindow : IWindow
    {
        event Action Hidden;
    }
}
