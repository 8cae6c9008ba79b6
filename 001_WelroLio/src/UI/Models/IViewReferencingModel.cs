using WelroLio.UI.Core;

namespace WelroLio.UI.Models
{
    /// <summary>
    /// Any models implementing this interface get a WPF based view
    /// in reference to them, which is accessible from within the model
    /// itself.
    /// </summary>
    public interface IViewReferencingModel : IViewModelBase
    {
        IModelReferencingView BaseView { get; }
        /// <summary>
        /// Returns the window that hosts the view; BaseView itself is not necessarily a window.
        /// </summary>
        IWindow GetViewWindow();
    }
}
