/*
 * Declares one parameterless call announcing that colors have changed.
 */
namespace WelroLio.UI.Core
{
    public interface IGlobalColorNotifier
    {
        void NotifyColorChanged();
    }
}
