using WelroLio.UI.Views;

namespace WelroLio.UI.Wizard
{
    /// <summary>
    /// The control that hosts the pages of a wizard.
    /// </summary>
    public interface IWizardControlBase : IModelReferencingControl
    {
    }
}
