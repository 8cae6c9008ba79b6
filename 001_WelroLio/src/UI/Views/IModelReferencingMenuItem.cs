using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
    /// <summary>
    /// A menu item whose DataContext is its view model.
    /// </summary>
    public interface IModelReferencingMenuItem : IModelReferencingView
    {
    }
}
