/*
 * Exposes one command that runs device registration from the view.
 */
using System.Windows.Input;

namespace WelroLio.Capsure.UI
{
    public interface IRegistrationViewModel
    {
        ICommand RegisterCommand { get; }
    }
}
