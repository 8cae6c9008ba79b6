/*
 * Binds the add, remove and edit tolerance commands of DeltaECommands to a window and carries them
 * out against the tolerance tracker. Add and edit both go through the edit dialog and change the
 * tracker only when the dialog reports a change. Remove and edit are enabled by flags the tracker
 * exposes. The bindings are added in the constructor, so the handler works as soon as it is
 * created.
 */
using System.Windows;
using System.Windows.Input;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Properties;

namespace WelroLio.UI.Command
{
    public class DeltaECommandHandler
    {
        private readonly Window _targetWindow;
        private readonly IDeltaEToleranceTracker _deltaEToleranceTracker;
        private readonly IEditDeltaEToleranceDialogShower _editDeltaEToleranceDialogShower;
        private readonly IDefaultDeltaEToleranceProvider _defaultDeltaEToleranceProvider;

        public DeltaECommandHandler(Window targetWindow, IDeltaEToleranceTracker deltaEToleranceTracker,
            IEditDeltaEToleranceDialogShower editDeltaEToleranceDialogShower, IDefaultDeltaEToleranceProvider defaultDeltaEToleranceProvider)
        {
            _targetWindow = targetWindow;
            _deltaEToleranceTracker = deltaEToleranceTracker;
            _editDeltaEToleranceDialogShower = editDeltaEToleranceDialogShower;
            _defaultDeltaEToleranceProvider = defaultDeltaEToleranceProvider;
            RegisterCommandListeners();
        }

        private void RegisterCommandListeners()
        {
            var cmdBindings = _targetWindow.CommandBindings;

            // This binding has no CanExecute handler, so WPF treats the command as always
            // executable and adding a tolerance is never disabled.
            cmdBindings.Add(new CommandBinding(DeltaECommands.AddDeltaEToleranceCommand, AddDeltaEToleranceCommand_Executed));
            cmdBindings.Add(new CommandBinding(DeltaECommands.RemoveDeltaEToleranceCommand, RemoveDeltaEToleranceCommand_Executed, RemoveDeltaEToleranceCommand_CanExecute));
            cmdBindings.Add(new CommandBinding(DeltaECommands.EditDeltaEToleranceCommand, EditDeltaEToleranceCommand_Executed, EditDeltaEToleranceCommand_CanExecute));
        }

        private void AddDeltaEToleranceCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Marking the event handled stops the routed command from reaching further bindings up
            // the element tree, and every handler here does the same.
            e.Handled = true;
            var defaultDeltaE = _defaultDeltaEToleranceProvider.DefaultTolerance;
            // The new tolerance copies the default's calculation and bridge gamut threshold but
            // takes the localized user-tolerance name from resources.
            var tolerance = new DeltaETolerance(defaultDeltaE.DeltaECalculation, Resources.DeltaECommandHandler_User_Tolerance, defaultDeltaE.BridgeGamutThreshold);
            var modified = _editDeltaEToleranceDialogShower.ShowEditDeltaEToleranceDialog(_targetWindow, tolerance);
            // Only a confirmed dialog adds the tolerance and makes it the selection; a cancelled
            // dialog leaves the tracker unchanged.
            if (modified)
            {
                _deltaEToleranceTracker.AddTolerance(tolerance);
                _deltaEToleranceTracker.SelectedEditTolerance = tolerance;
            }
        }

        private void RemoveDeltaEToleranceCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.Handled = true;
            e.CanExecute = _deltaEToleranceTracker.AllowToleranceRemoval;
        }

        private void RemoveDeltaEToleranceCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            _deltaEToleranceTracker.RemoveSelectedEditTolerance();
        }

        private void EditDeltaEToleranceCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.Handled = true;
            e.CanExecute = _deltaEToleranceTracker.AllowToleranceEdit;
        }

        private void EditDeltaEToleranceCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            // The dialog edits a clone, so cancelling leaves the selected tolerance untouched.
            var deltaETolerance = _deltaEToleranceTracker.SelectedEditTolerance.Clone();
            var modified = _editDeltaEToleranceDialogShower.ShowEditDeltaEToleranceDialog(_targetWindow, deltaETolerance);
            // The update is skipped when the dialog was confirmed without changing anything, as
            // judged by Equals against the selected tolerance.
            if (modified && !_deltaEToleranceTracker.SelectedEditTolerance.Equals(deltaETolerance))
            {
                _deltaEToleranceTracker.UpdateTolerance(_deltaEToleranceTracker.SelectedEditTolerance, deltaETolerance);
            }
        }
    }
}
