/*
 * Creates commands and raises their can-execute changes, using an optional
 * ICommandHandlerImplementation from the injection container when there is one and otherwise
 * RelayCommand and the WPF CommandManager. It also registers command bindings, either for the
 * Window class or for a single view.
 */
using System;
using System.Windows;
using System.Windows.Input;
using WelroLio.Core;
using WelroLio.Core.Config;

namespace WelroLio.UI.Core
{
  [InjectedSingleton]
  public class CommandHandler : ICommandHandler
  {
    private readonly ICommandHandlerImplementation _commandInvalidatorImpl;

    public CommandHandler(IInjectionContainer injectionContainer)
    {
      // May be null; each method that uses it checks it first and falls back to the plain WPF
      // path.
      _commandInvalidatorImpl = injectionContainer.TryGetInstance<ICommandHandlerImplementation>();
    }

    public ICommand CreateCommand<T>(Action<T> executeMethod)
    {
      var command = _commandInvalidatorImpl != null ?
        _commandInvalidatorImpl.CreateCommand(executeMethod)
        : new RelayCommand(arg => executeMethod((T)arg));
      return command;
    }

    public ICommand CreateCommand<T>(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
    {
      var command = _commandInvalidatorImpl != null ?
        _commandInvalidatorImpl.CreateCommand(executeMethod, canExecuteMethod)
        : new RelayCommand(arg => executeMethod((T)arg), arg => canExecuteMethod((T)arg));
      return command;
    }

    public ICommand CreateCommand(Action<object> executeMethod)
    {
      // With T as object, the cast in the fallback always succeeds for any parameter.
      return CreateCommand<object>(executeMethod);
    }

    public ICommand CreateCommand(Action<object> executeMethod, Func<object, bool> canExecuteMethod)
    {
      return CreateCommand<object>(executeMethod, canExecuteMethod);
    }

    public void RaiseCanExecuteChanged(ICommand command)
    {
      RaiseCanExecuteChanged<object>(command);
    }


    public void RaiseCanExecuteChanged<T>(ICommand command)
    {
      // The implementation reports whether it handled the command; only when it did not, or when
      // there is none, does the general requery run.
      if (_commandInvalidatorImpl != null && _commandInvalidatorImpl.RaiseCanExecuteChanged<T>(command))
        return;

      // This asks WPF to re-query CanExecute for all commands, not just the one passed in.
      CommandManager.InvalidateRequerySuggested();
    }

    public void RegisterGlobalCommandHandler(ICommand command, ExecutedRoutedEventHandler execute)
    {
      // With no can-execute handler given, the command is always enabled.
      RegisterGlobalCommandHandler(command, execute, (sender, arg) => arg.CanExecute = true);
    }

    public void RegisterGlobalCommandHandler(ICommand command, ExecutedRoutedEventHandler execute, CanExecuteRoutedEventHandler canExecute)
    {
      var commandBinding = new CommandBinding(command, execute, canExecute);
      // A class binding on Window handles the command in every window it routes up to, instead of
      // in one element.
      CommandManager.RegisterClassCommandBinding(typeof (Window), commandBinding);
    }

    public void RegisterGlobalCommandHandler(RoutedCommand fromCommand, ICommand toCommand)
    {
      // Forwards the routed command to toCommand, using toCommand's CanExecute to enable or
      // disable it.
      RegisterGlobalCommandHandler(fromCommand, (sender, arg) => toCommand.Execute(arg),
                                   (sender, arg) => arg.CanExecute = toCommand.CanExecute(arg));
    }

    public void RegisterViewCommandHandler(IFrameworkElement view, ICommand command, ExecutedRoutedEventHandler execute,
                                           CanExecuteRoutedEventHandler canExecute)
    {
      // The binding is added to this view alone, so it handles the command only when it routes
      // through this view.
      view.CommandBindings.Add(new CommandBinding(command, execute, canExecute));
    }

  }
}
