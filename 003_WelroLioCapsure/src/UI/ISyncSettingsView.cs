using WelroLio.UI.Core;

namespace WelroLio.Capsure.UI
{
    /// <summary>
    /// The sync settings dialog.
    /// </summary>
    public interface ISyncSettingsView : IHidableWindow
    {
    }
}
