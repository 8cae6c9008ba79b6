/*
 * Window contract that exposes the activity list model and can be hidden instead of closed.
 */
using WelroLio.UI.Core;
using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
    public interface IActivityView : IModelReferencingHidableWindow
    {
        IActivityListViewModel ActivityListViewModel { get; }
    }
}
