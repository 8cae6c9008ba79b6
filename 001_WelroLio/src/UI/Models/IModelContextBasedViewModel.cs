/*
 * A UI-state-controlling view model that carries a settable model context.
 */
using WelroLio.Core.Models;

namespace WelroLio.UI.Models
{
    public interface IModelContextBasedViewModel : IUIStateControllingViewModel
    {
        IModelContext ModelContext { get; set; }
    }
}
