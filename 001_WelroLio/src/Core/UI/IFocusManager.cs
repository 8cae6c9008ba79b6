/*
 * Exposes a focus flag and an event that passes a Boolean when focus changes.
 */
using System;

namespace WelroLio.Core.UI
{
    public interface IFocusManager
    {
        event Action<Boolean> FocusChanged;
        Boolean IsFocused { get; }
    }
}
