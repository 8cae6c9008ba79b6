/*
 * Exposes a focus flag and an event that passes a bool when focus changes.
 */
namespace WelroLio.UI.Core
{
    public interface IFocusManager
    {
        event System.Action<bool> FocusChanged;

        bool IsFocused
        {
            get;
        }
    }
}
