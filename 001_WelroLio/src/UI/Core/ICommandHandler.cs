/*
 * Extends the generic command factory with object-typed overloads, can-execute refresh requests,
 * and registration of routed command handlers either globally or on a specific view.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace WelroLio.UI.Core
{
    public interface ICommandHandler : ICommandHandlerBase
    {
        ICommand CreateCommand(Action<object> executeMethod);
        ICommand CreateCommand(Action<object> executeMethod, Func<object, bool> canExecuteMethod);
        void RaiseCanExecuteChanged(ICommand command);
        void RaiseCanExecuteChanged<T>(ICommand command);
        void RegisterGlobalCommandHandler(ICommand command, ExecutedRoutedEventHandler execute);
        void RegisterGlobalCommandHandler(ICommand command, ExecutedRoutedEventHandler execute, CanExecuteRoutedEventHandler canExecute);
        /// <summary>
        /// This overload maps one routed command onto another command instead of taking execute and
        /// can-execute handlers.
        /// </summary>
        void RegisterGlobalCommandHandler(RoutedCommand fromCommand, ICommand toCommand);
        void RegisterViewCommandHandler(IFrameworkElement view, ICommand command, ExecutedRoutedEventHandler execute, CanExecuteRoutedEventHandler canExecute);
    }
}
