/*
 * Singleton model for uploading a palette. Load resets the form from stored credentials and takes
 * the palette and owner window. Upload sets IsUploading, runs the uploader on a thread-pool
 * thread, records either the result or the exception, and then posts OnUploadComplete to the
 * window's dispatcher, which clears the flag and shows a message. IsUploading drives the
 * enabled-state properties the dialog binds to. StoreCredentials writes or clears the remembered
 * login and saves the options.
 */
using System;
using System.ComponentModel;
using System.Windows;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Properties;
using System.Windows.Threading;
using WelroLio.Core.Web;

namespace WelroLio.UI.Dialogs
{
  [InjectedSingleton]
  public class PaletteUploadModel : IPaletteUploadModel
  {
    private const int MaxColors = 50;
    private readonly IPaletteUploader _paletteUploader;
    private readonly IOptionsModel _optionsModel;
    private readonly IDialogShower _shower;

    private Window _window;

    private UploadResults _uploadResult;
    private Exception _uploadException;

    private string _username;
    private bool _isUploading;

    public PaletteUploadModel(IPaletteUploader paletteUploader, IOptionsModel optionsModel, IDialogShower shower)
    {
      _paletteUploader = paletteUploader;
      _optionsModel = optionsModel;
      _shower = shower;
    }

    public bool Validate(Palette palette, ref string error)
    {
      // A palette with 50 colours is rejected and one with 49 passes. The error text is formatted
      // with 50.
      if (palette.Colors.Count >= MaxColors)
      {
        error = string.Format(Resources.PaletteUploadModel_Palette_must_contain_less_than__0__colors, MaxColors);
        return false;
      }

      return true;
    }

    public void Load(Palette palette, Window window)
    {
      // The model is a singleton, so fields from the previous upload must be reset before each new
      // palette.
      Reset();

      Palette = palette;
      _window = window;
    }

    private void Reset()
    {
      var portalCredentialsState = _optionsModel.PortalCredentials;

      // Remember is checked exactly when stored credentials exist. The stored password is decoded
      // from its encoded form.
      RememberCredentials = portalCredentialsState.HasData;
      Username = RememberCredentials ? portalCredentialsState.Username : string.Empty;
      Password = RememberCredentials ? portalCredentialsState.Decode(portalCredentialsState.EncodedPassword) : string.Empty;
      PrivatePalette = false;
      EmailMessage = string.Empty;
      // Username and EmailAddresses are set to empty strings rather than null, because
      // UploadEnabled and OnUpload call string members on them.
      EmailAddresses = string.Empty;
    }

    private Palette Palette { get; set; }

    public void Upload()
    {
      // The flag is set before the work starts, so the buttons are disabled at once.
      IsUploading = true;
      new Action(OnUpload).BeginInvoke(null, null);
    }

    private void OnUpload()
    {
      // Clearing the exception lets a stale one from an earlier run be ignored. The result is read
      // only when no exception was caught.
      _uploadException = null;
      try
      {
        _uploadResult = _paletteUploader.Upload(Palette, EmailAddresses.Replace(" ", ""), EmailMessage, PrivatePalette, Username, Password);
      }
      catch (Exception ex)
      {
        _uploadException = ex;
      }

      // Dispatch back to the original thread to do the work...
      _window.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(OnUploadComplete));
    }

    private void OnUploadComplete()
    {
      // This runs on the UI thread, and the flag is cleared before the modal message so the window
      // is re-enabled behind it.
      IsUploading = false;
      if (_uploadException != null)
      {
        _shower.ShowMessageDialog(_window, Resources.PaletteUploadModel_Error_uploading_palette, _uploadException.Message, MessageBoxImage.Error);
      }
      else
      {
        // Results without a specific message, including any future enum values, fall through to
        // the unknown-error text.
        switch (_uploadResult)
        {
          case UploadResults.Success:
            _shower.ShowMessageDialog(_window, Resources.PaletteUploadModel_Upload_success, string.Format(Resources.PaletteUploadModel_Palette__0__was_successfully_uploaded, Palette.Name), MessageBoxImage.Information);
            break;
          case UploadResults.AuthenticationProblem:
            _shower.ShowMessageDialog(_window, Resources.PaletteUploadModel_Error_uploading_palette, Resources.PaletteUploadModel_Invalid_username_and_password_entered, MessageBoxImage.Error);
            break;
          case UploadResults.MalformedCxf:
            _shower.ShowMessageDialog(_window, Resources.PaletteUploadModel_Error_uploading_palette, Resources.PaletteUploadModel_Invalid_palette_submitted, MessageBoxImage.Error);
            break;
          default:
            _shower.ShowMessageDialog(_window, Resources.PaletteUploadModel_Error_uploading_palette, Resources.PaletteUploadModel_Unknown_error_occurred, MessageBoxImage.Error);
            break;
        }
      }
    }

    public string Username
    {
      get { return _username; }
      set 
      {
        _username = value;
        // UploadEnabled depends on Username, so the binding is told to read it again.
        NotifyChanged("UploadEnabled");
      }
    }

    public string Password { get; set; }
    public bool RememberCredentials { get; set; }
    public void StoreCredentials()
    {
      // When Remember is unchecked, Empty replaces any credentials stored earlier.
      var newPortalCredentialsState = RememberCredentials 
        ? new PortalCredentials(Username, Password)
        : PortalCredentials.Empty;

      _optionsModel.PortalCredentials = newPortalCredentialsState;
      _optionsModel.Save();
    }

    public bool PrivatePalette { get; set; }

    private void NotifyEnabledProperties()
    {
      NotifyChanged("EnableBasedOnUpload");
      NotifyChanged("UploadEnabled");
      NotifyChanged("IsUploading");
    }

    public bool EnableBasedOnUpload
    {
      get { return !IsUploading; }
    }

    public bool UploadEnabled
    {
      get { return Username.Length > 0 && EnableBasedOnUpload; }
    }

    public bool IsUploading
    {
      get { return _isUploading; }
      set { 
        _isUploading = value; 
        // Each change raises three names, because all three bound properties derive from this
        // flag.
        NotifyEnabledProperties();
      }
    }

    public string EmailMessage { get; set; }
    public string EmailAddresses { get; set; }

    public event PropertyChangedEventHandler PropertyChanged;
    protected void NotifyChanged(string propertyName)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }
  }
}
