using WelroLio.UI.Core;
using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
    /// <summary>
    /// A Window that can be hidden instead of closed. (Application will not terminate when its last Window is closed as long as there's still a hidden one.)
    /// </summary>
    public interface IModelReferencingHidableWindow : IModelReferencingWindow, IHidableWindow
    {
        /// <summary>
        /// Whether the window may currently be hidden.
        /// </summary>
        bool IsHideAllowed { get; set; }

        /// <summary>
        /// Whether the window may currently be closed; kept separate from IsHideAllowed so each can
        /// be blocked on its own.
        /// </summary>
        bool IsCloseAllowed { get; set; }
    }
}
