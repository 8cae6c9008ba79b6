using WelroLio.UI.Core;

namespace WelroLio.Capsure.UI
{
    /// <summary>
    /// The sync error list dialog.
    /// </summary>
    public interface ISyncErrorView : IHidableWindow
    {
    }
}
