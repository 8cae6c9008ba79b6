using WelroLio.UI.Core;

namespace WelroLio.UI.Models
{
    /// <summary>
    /// Will be implemented by any views who's models utilize the <see cref="IViewReferencingModel"/>, and are
    /// thus referenced by <see cref="IViewReferencingModel.BaseView"/>.
    /// </summary>
    public interface IModelReferencingView : IFrameworkElement
    {
        /// <summary>
        /// Settable back-reference; the model's BaseView points back to this view.
        /// </summary>
        IViewReferencingModel Model { get; set; }
    }
}
