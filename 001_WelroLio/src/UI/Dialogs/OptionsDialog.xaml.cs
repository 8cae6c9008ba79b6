/*
 * Code-behind for the options window that passes each button, list and double-click action on to
 * the dialog model it takes from its DataContext. Edits go straight into the shared options model.
 * OK and Apply save them, and closing the window without OK has the model reload the saved
 * options, which throws away unsaved edits.
 */
using System.Windows;
using System.ComponentModel;
using WelroLio.Core.Config;
using WelroLio.UI.Command;
using static WelroLio.UI.Command.DeltaECommands;

namespace WelroLio.UI.Dialogs
{
  public partial class OptionsDialog
  {
    private readonly IOptionsDialogModel _optionsDialogModel;
    private bool _okPressed;

    public OptionsDialog()
    {
      InitializeComponent();
      // The cast relies on the DataContext already being set by the time InitializeComponent
      // returns, so the two lines must stay in this order.
      _optionsDialogModel = (IOptionsDialogModel)DataContext;
      InjectionContainerHolder.GetInstanceWith<DeltaECommandHandler, Window>(this);
    }

    private void Window_Closing(object sender, CancelEventArgs e)
    {
      // Every way of closing raises this event, including Cancel, the title-bar button and OK.
      // Only OK sets the flag first, so every other path reloads the options.
      _optionsDialogModel.OnDialogClosing(_okPressed);
    }

    private void Ok_Click(object sender, RoutedEventArgs e)
    {
      _optionsDialogModel.Save();
      // Close raises Closing synchronously, so the flag must be set before Close for
      // OnDialogClosing to skip the reload.
      _okPressed = true;
      Close();
    }

    private void Cancel_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }

    private void Apply_Click(object sender, RoutedEventArgs e)
    {
      // The flag is not set here. A later Cancel reloads the saved state, so applied changes
      // remain.
      _optionsDialogModel.Save();
    }

    private void BackgroundColor_Click(object sender, RoutedEventArgs e)
    {
      var color = _optionsDialogModel.ChangeBackgroundColor();

      // A null result means the colour dialog was cancelled, and the current background colour is
      // left unchanged.
      if (color != null)
      {
        _optionsDialogModel.OptionsModel.GridBackgroundColor = color.Value;
      }
    }

    private void AddDirectory_Click(object sender, RoutedEventArgs e)
    {
      _optionsDialogModel.AddSyncLocation();
    }

    private void RemoveDirectory_Click(object sender, RoutedEventArgs e)
    {
      _optionsDialogModel.RemoveSyncLocation();
    }

    private void SyncSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
      var listBox = sender as System.Windows.Controls.ListBox;
      // With no selection, or a value that is not a SyncLocation, null is passed on, which turns
      // off removal.
      _optionsDialogModel.SetSyncSelectedItem(listBox.SelectedValue as WelroLio.Core.Synchronization.SyncLocation);
    }

    private void OnDeltaEListMouseDoubleClick( object sender, System.Windows.Input.MouseButtonEventArgs e )
    {
      // The double-click runs the routed command with this window as its target and no parameter.
      EditDeltaEToleranceCommand.Execute( null, this );      
    }
  }
}
