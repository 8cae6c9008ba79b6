/*
 * Adapts a delegate, with or without a parameter, to WPF's ICommand, so a view model can expose
 * actions that buttons and bindings can call.
 */
using System;
using System.Windows.Input;

namespace WelroLio.UI.Command {
	public class RelayCommand : ICommand {
		private readonly Action _execute;
		private readonly Action<object> _executeWithParam;
		private readonly Func<bool> _canExecute;


		public RelayCommand(Action execute) : this(execute, null) { }
		public RelayCommand(Action<Object> execute) : this(execute, null) { }

		public RelayCommand(Action<Object> execute, Func<bool> canExecute) {
			if (execute == null) {
				throw new ArgumentNullException("execute");
			}
			_executeWithParam = execute;
			_canExecute = canExecute;
		}


		public RelayCommand(Action execute, Func<bool> canExecute) {
			if (execute == null) {
				throw new ArgumentNullException("execute");
			}
			_execute = execute;
			_canExecute = canExecute;
		}

		#region ICommand Members
		[System.Diagnostics.DebuggerStepThrough]
		public bool CanExecute(object parameter) {
			// With no predicate the command is always enabled; the parameter is never passed to
			// the predicate.
			return _canExecute == null || _canExecute();
		}


		public event EventHandler CanExecuteChanged {
			// Subscribers are handed to CommandManager.RequerySuggested, so WPF asks CanExecute
			// again on its own triggers, such as input and focus changes.
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}


		public void Execute(object parameter) {
			if (_executeWithParam != null) {
				_executeWithParam(parameter);
			} else {
				_execute();
			}
		}

		#endregion
	}
}
