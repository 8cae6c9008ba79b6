using WelroLio.UI.Core;

namespace WelroLio.UI.Dialogs
{
    /// <summary>
    /// The activation dialog (ActivationWindow), shown modally from the activation command.
    /// </summary>
    public interface IActivationView : IWindow
    {
    }
}
