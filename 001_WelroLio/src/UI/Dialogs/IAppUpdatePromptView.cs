using WelroLio.UI.Core;

namespace WelroLio.UI.Dialogs
{
    /// <summary>
    /// The update prompt is hidden, not closed, and shown again when another update is found.
    /// </summary>
    public interface IAppUpdatePromptView : IHidableWindow
    {
    }
}
