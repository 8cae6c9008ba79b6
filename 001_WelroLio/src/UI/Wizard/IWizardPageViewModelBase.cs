using WelroLio.UI.Models;

namespace WelroLio.UI.Wizard
{
    /// <summary>
    /// The view model of one wizard page; its class is also the page's IWizardPage.
    /// </summary>
    public interface IWizardPageViewModelBase : IUIStateControllingViewModel
    {
    }
}
