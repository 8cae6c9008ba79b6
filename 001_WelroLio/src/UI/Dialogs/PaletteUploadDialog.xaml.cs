/*
 * Code-behind for the palette upload window. Because the password box cannot be bound, the
 * password is copied from the model when the DataContext arrives and pushed back on each edit. The
 * template's close button is disabled while the model reports an upload in progress. Credentials
 * are stored every time the window closes.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace WelroLio.UI.Dialogs
{
  public partial class PaletteUploadDialog
  {
    private Button _closeButton;

    public PaletteUploadDialog()
    {
      InitializeComponent();
      // The handler is subscribed before any DataContext is assigned, so the first assignment is
      // seen.
      DataContextChanged += PaletteUploadDialog_DataContextChanged;
      _usernameTextBox.Focus();
    }

    protected override void OnClosed(System.EventArgs e)
    {
      base.OnClosed(e);
      var paletteUploadModel = DataContext as IPaletteUploadModel;
      if (paletteUploadModel != null)
      {
        // This runs on every close. StoreCredentials either saves or clears the credentials,
        // depending on RememberCredentials.
        paletteUploadModel.StoreCredentials();
      }
    }

    private void PaletteUploadDialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      var model = DataContext as IPaletteUploadModel;
      if (model != null)
      {
        // PasswordBox.Password is not a dependency property, so it is synced by hand in both
        // directions.
        _passwordBox.Password = model.Password;
        model.PropertyChanged += model_PropertyChanged;
      }
    }

    private void model_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "IsUploading")
      {
        // This reacts only to IsUploading, which keeps the window from being closed while the
        // upload thread runs.
        _closeButton.IsEnabled = !(sender as IPaletteUploadModel).IsUploading;
      }
    }

    protected override void AttachToVisualTree()
    {
      base.AttachToVisualTree();
      // The close button comes from the window template by part name and stays null if the
      // template lacks that part.
      _closeButton = GetTemplateChild("PART_CloseButton") as Button;
    }

    private void UploadClick(object sender, RoutedEventArgs e)
    {
      ((IPaletteUploadModel)DataContext).Upload();
    }

    private void PasswordChanged(object sender, RoutedEventArgs e)
    {
      ((IPaletteUploadModel)DataContext).Password = _passwordBox.Password;
    }
  }
}
