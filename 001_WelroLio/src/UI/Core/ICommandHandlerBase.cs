using System;
using System.Windows.Input;

namespace WelroLio.UI.Core
{
    /// <summary>
    /// This base allows unit tests to only implement one method of this interface.
    /// </summary>
    public interface ICommandHandlerBase
    {
        ICommand CreateCommand<T>(Action<T> executeMethod);
        /// <summary>
        /// canExecuteMethod takes the same typed parameter as executeMethod.
        /// </summary>
        ICommand CreateCommand<T>(Action<T> executeMethod, Func<T,bool> canExecuteMethod);
    }
}
