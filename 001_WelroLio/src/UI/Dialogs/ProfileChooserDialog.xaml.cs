/*
 * Dialog shown before printing that lets the user pick an ICC/ICM printer profile. The caller
 * reads ProceedWithPrint and ProfilePath after it closes. The constructor fixes the profile
 * folder, which is static and defaults to the system colour folder, and preloads a last-used
 * profile name from the registry, but only if it is valid and matches the printer's colour space.
 * Browsing repeats until a matching profile is picked or the picker is cancelled. OK rebuilds the
 * path from the folder and the displayed file name. "Use default" proceeds without changing the
 * path, and Cancel leaves ProceedWithPrint false.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using WelroLio.Core.Config;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Core.ColorUtility;
using WelroLio.Properties;

namespace WelroLio.UI.Dialogs
{
  public partial class ProfileChooserDialog
  {
    private bool _proceedWithPrint;
    /// <summary>
    /// This field is static, so a folder chosen while browsing is reused by later dialog instances.
    /// </summary>
    private static string _profileDir = "";
    private string _profilePath;
    private readonly IDialogShower _dialogShower;
    private readonly IProfileUtility _profileUtility;
    private readonly bool _isPrinterCmyk;

    public bool ProceedWithPrint
    {
      get { return _proceedWithPrint; }
    }

    public string ProfilePath
    {
      get { return _profilePath; }
    }

    public ProfileChooserDialog(bool isCmyk)
    {
      InitializeComponent();
      _dialogShower = InjectionContainerHolder.GetInstance<IDialogShower>();
      _profileUtility = InjectionContainerHolder.GetInstance<IProfileUtility>();
      _isPrinterCmyk = isCmyk;

      ConstructProfileDir();
      CheckRegistry();
    }

    private void CheckRegistry()
    {
        // Get last profile used by the ColorMunki
        RegistryKey clrMunkiReg = Registry.CurrentUser.OpenSubKey(@"Software\AlraLio\ColorMunki");
        // If the key is missing, nothing is preloaded and _profilePath stays null.
        if (clrMunkiReg == null)
        {
            return;
        }

        String profile = clrMunkiReg.GetValue("PrintProfile") as String;
        if (profile == null)
        {
            return;
        }
        // The registry value is treated as a file name inside the profile folder.
        _profilePath = _profileDir + "\\" + profile;
        var profileResults = CheckProfile(_profilePath);
        if (profileResults == ProfileState.ValidProfile)
        {
            _profilePathText.Text = profile;
            _okButton.IsEnabled = true;
            return;
        }

        // An invalid or mismatched profile leaves the path empty, and nothing is shown.
        _profilePath = "";
    }

    private static void ConstructProfileDir()
    {
      // The folder is computed only once per process, and later browsing overrides it.
      if (_profileDir.Length > 0)
      {
        return;
      }

      var sysRoot = Environment.GetFolderPath(Environment.SpecialFolder.System);
      // For example, a system folder of C:\Windows\System32 gives
      // C:\Windows\System32\spool\drivers\color.
      _profileDir = sysRoot + @"\spool\drivers\color";
    }

    private static string GetProfileFileFilter(out int defaultFilterIndex)
    {
      // This builds "<label> (*.icc, *.icm)|*.icc;*.icm". The index is 1 because file-dialog
      // filter indexes start at 1.
      var profileFilter = string.Format("{0} (*{1}, *{2})|*{1};*{2}",Properties.Resources.ProfileChooserDialog_Device_Profiles,".icc",".icm");
      defaultFilterIndex = 1;
      return profileFilter;
    }

    private ProfileState CheckProfile(string profilePath)
    {
      bool isValidProfile;
      bool isCmykProfile;

      _profileUtility.CheckProfilePath(profilePath, out isValidProfile, out isCmykProfile);

      if (!isValidProfile)
      {
        return ProfileState.InvalidProfile;
      }

      // A profile matches when its CMYK flag equals the printer's. For example, an RGB profile for
      // a CMYK printer returns WrongColorSpace.
      return (_isPrinterCmyk == isCmykProfile) ? ProfileState.ValidProfile : ProfileState.WrongColorSpace;
    }

    private void browseForProfile_Click(object sender, RoutedEventArgs e)
    {
      var foundValidProfile = false;
      string profilePath = "";

      // After an error message the picker opens again. Cancelling it returns and keeps any earlier
      // selection.
      while (!foundValidProfile)
      {
        int defaultFilterIndex;
        var profileFilter = GetProfileFileFilter(out defaultFilterIndex);
        var fileNames = _dialogShower.ShowFileOpenDialog(Properties.Resources.ProfileChooserDialog_Select_printer_profile, profileFilter, defaultFilterIndex, false, _profileDir);

        if (fileNames == null)
        {
          return;
        }

        // Multi-select is off, so only the first name is used.
        profilePath = fileNames[0];

        var profileState = CheckProfile(profilePath);
        
        if (profileState == ProfileState.InvalidProfile)
        {
          _dialogShower.ShowMessageDialog(Properties.Resources.ProfileChooserDialog_Print_Invalid_Profile_Title, Properties.Resources.ProfileChooserDialog_Print_Invalid_Profile_Message, MessageBoxImage.Error);
        }
        else if (profileState == ProfileState.WrongColorSpace)
        {
          _dialogShower.ShowMessageDialog(Properties.Resources.ProfileChooserDialog_Print_Invalid_ColorSpace_Title, Properties.Resources.ProfileChooserDialog_Print_Invalid_ColorSpace_Message, MessageBoxImage.Error);
        }
        else
        {
          foundValidProfile = true;
        }
      }

      _profilePathText.Text = Path.GetFileName(profilePath);
      // Storing the folder means both OK and the next browse use it.
      _profileDir = Path.GetDirectoryName(profilePath);
      _okButton.IsEnabled = true;
    }

    private void okButton_Click(object sender, RoutedEventArgs e)
    {
      // For a registry preload this reproduces the same path, because the folder is unchanged and
      // the text is the file name.
      _profilePath = _profileDir + "\\" + _profilePathText.Text;
      _proceedWithPrint = true;
      Close();
    }

    private void useDefaultButton_Click(object sender, RoutedEventArgs e)
    {
      // ProfilePath keeps whatever the constructor left: the registry path, an empty string, or
      // null.
      _proceedWithPrint = true;
      Close();
    }

    private void cancelPrintButton_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }
  }
}
