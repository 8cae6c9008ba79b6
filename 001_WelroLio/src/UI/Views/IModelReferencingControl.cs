using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
    /// <summary>
    /// A control, shown inside another view, whose DataContext is its view model.
    /// </summary>
    public interface IModelReferencingControl : IModelReferencingView
    {
    }
}
