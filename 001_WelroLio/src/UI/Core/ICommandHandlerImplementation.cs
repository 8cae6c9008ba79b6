/*
 * Adds a generic can-execute refresh that returns a bool, unlike the void version on
 * ICommandHandler.
 */
using System.Windows.Input;

namespace WelroLio.UI.Core
{
    public interface ICommandHandlerImplementation : ICommandHandlerBase
    {
        bool RaiseCanExecuteChanged<T>(ICommand command);
    }
}
