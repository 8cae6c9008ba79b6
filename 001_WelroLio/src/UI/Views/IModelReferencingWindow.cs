using WelroLio.UI.Core;
using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
    /// <summary>
    /// A top-level window whose DataContext is its view model.
    /// </summary>
    public interface IModelReferencingWindow : IModelReferencingView, IWindow
    {
    }
}
