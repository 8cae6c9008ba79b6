using WelroLio.Core.UI;

namespace WelroLio.Capsure.UI
{
    /// <summary>
    /// The sync settings dialog.
    /// </summary>
    public interface ISyncSettingsView : IHidableWindow
    {
    }
}
