using WelroLio.UI.Core;

namespace WelroLio.UI.Dialogs
{
    /// <summary>
    /// A prompt dialog with a checkbox (e.g. "do not ask again").
    /// </summary>
    public interface ICheckboxPromptView : IHidableWindow
    {
    }
}
