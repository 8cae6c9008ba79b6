using System;
using System.Windows.Input;
namespace WelroLio.UI.Core
{
    /// <summary>
    /// Wraps either a parameterless or a parameter-taking action; requery is driven by the
    /// CommandManager.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Action<object> _executeWithParam;
        private readonly Func<bool> _canExecute;
        private readonly Func<object, bool> _canExecuteWithParam;
        /// <summary>
        /// Creates a new command that can always execute.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        public RelayCommand(Action execute) : this(execute, null)
        {
        }
        /// <summary>
        /// Creates a new command that can always execute.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        public RelayCommand(Action<object> execute) : this(execute, (Func<bool>)null)
        {
        }
        /// <summary>
        /// Creates a new command.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        /// <param name="canExecute">The execution status logic.</param>
        public RelayCommand(Action<object> execute, Func<bool> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");
            _executeWithParam = execute;
            _canExecute = canExecute;
        }
        /// <summary>
        /// Creates a new command whose execution status depends on the command parameter.
        /// </summary>
        public RelayCommand(Action<object> execute, Func<object, bool> canExecute) : this(execute)
        {
            _canExecuteWithParam = canExecute;
        }
        /// <summary>
        /// Creates a new command.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        /// <param name="canExecute">The execution status logic.</param>
        public RelayCommand(Action execute, Func<bool> canExecute) {
            if (execute == null)
                throw new ArgumentNullException("execute");
            _execute = execute;
            _canExecute = canExecute;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // No predicate means always executable; only the parameter predicate sees the parameter.
            return _canExecuteWithParam != null ? _canExecuteWithParam(parameter) : _canExecute == null || _canExecute();
        }

        #region ICommand Members
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
        public void Execute(object parameter) {
            // The parameter action runs whenever a parameter is given or there is no parameterless
            // action, so a null parameter reaches it too.
            if ((parameter != null && _executeWithParam != null) || _execute == null) {
                _executeWithParam(parameter);
            }
            else {
                _execute();
            }
        }
        #endregion
    }
}
