/*
 * Binds the start, cancel and reset search commands to a window and drives the filter view model
 * from them. It also mirrors the view model's apply and reset events back onto the window's search
 * control. Cancel and reset both end in ResetAndClose. The window must implement
 * ISearchControlHost, because both event handlers cast it.
 */
using System.Windows;
using System.Windows.Input;
using WelroLio.Core.Filter;
using WelroLio.Core.StateTrackers;
using WelroLio.UI.Controls;

namespace WelroLio.UI.Command
{
    public class FilterCommandHandler
    {
        private readonly Window _targetWindow;
        private readonly IFilterViewModel _filterViewModel;

        public FilterCommandHandler(Window targetWindow, IFilterViewModel filterViewModel)
        {
            _targetWindow = targetWindow;
            _filterViewModel = filterViewModel;
            RegisterCommandListeners();
            RegisterListeners();
        }

        private void RegisterCommandListeners()
        {
            var cmdBindings = _targetWindow.CommandBindings;
            cmdBindings.Add(new CommandBinding(SearchCommands.StartSearchCommand, StartSearchCommand_Executed));
            cmdBindings.Add(new CommandBinding(SearchCommands.CancelSearchCommand, CancelSearchCommand_Executed));
            cmdBindings.Add(new CommandBinding(SearchCommands.ResetSearchCommand, ResetSearchCommand_Executed));
        }

        private void RegisterListeners()
        {
            // The view model's events hold references to this handler, so the handler lives as
            // long as the view model does.
            _filterViewModel.ApplyExecuted += OnApplyExecuted;
            _filterViewModel.ResetAndCloseExecuted += OnResetAndCloseExecuted;
        }

        private void StartSearchCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            var colorTextFilter = _filterViewModel.ColorTextFilter;
            // Starting a search always forces a contains match on the color text and keeps the
            // container structure before applying.
            colorTextFilter.ActiveCriterion = FilterCriterion.String_Contains;
            _filterViewModel.IsContainerStructureRetained = true;
            _filterViewModel.Apply();
        }

        private void CancelSearchCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            // Cancel has no behavior of its own; it reuses the reset path.
            ResetSearchCommand_Executed(sender, e);
        }

        private void ResetSearchCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            _filterViewModel.ResetAndClose();
        }

        private void OnApplyExecuted()
        {
            // The cast throws InvalidCastException if the window does not implement
            // ISearchControlHost.
            var searchControl = ((ISearchControlHost)_targetWindow).SearchControl;
            searchControl.StoreLastSearchQuery();
        }
        private void OnResetAndCloseExecuted()
        {
            var searchControl = ((ISearchControlHost)_targetWindow).SearchControl;
            searchControl.ResetWithoutClearingText();
        }
    }
}
