/*
 * View model behind the options window. It edits the shared options model in place: Save persists
 * it, and OnDialogClosing reloads it when the dialog was not confirmed, which discards the edits.
 * Sync locations are added through a folder picker and removed through the tracked list selection,
 * and that selection also drives whether removal is allowed. Some option labels and visibility
 * depend on app-level permissions. PropertyChanged is raised by hand for computed properties whose
 * inputs change elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;
using WelroLio.Core.Config;
using WelroLio.Core.Synchronization;
using WelroLio.Core.ImportExport;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Properties;

namespace WelroLio.UI.Dialogs
{
  public class OptionsDialogModel : IOptionsDialogModel
  {
    private readonly IFileImportExportOptionProvider _fileImportExportOptionProvider;
    private readonly IDialogShower _dialogShower;
    private readonly IAppLevelModel _appLevelModel;

    private SyncLocation _selectedSyncLocation;
    private readonly IOptionsModel _optionsModel;
    /// <summary>
    /// Because this field is static, the last folder chosen carries over to later dialog instances
    /// for the life of the process. It starts at the user's Personal folder.
    /// </summary>
    private static string _initialSyncDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

    public OptionsDialogModel(IOptionsModel optionsModel, IFileImportExportOptionProvider fileImportExportOptionProvider, IDialogShower dialogShower, IAppLevelModel appLevelModel)
    {
      _optionsModel = optionsModel;
      _fileImportExportOptionProvider = fileImportExportOptionProvider;
      _dialogShower = dialogShower;
      _appLevelModel = appLevelModel;
    }

    public void OnDialogClosing(bool okPressed)
    {
      // Reloading replaces any unsaved edits with the persisted values.
      if (!okPressed)
      {
        _optionsModel.Load();
      }
    }

    public void Save()
    {
      _optionsModel.Save();
    }

    public Color? ChangeBackgroundColor()
    {
      return _dialogShower.ShowColorDialog(OptionsModel.GridBackgroundColor);
    }

    public void AddSyncLocation()
    {
      // The folder dialog returns null when it is cancelled, and then nothing is added.
      var directory = _dialogShower.ShowFolderOpenDialog(Resources.OptionsDialogModel_Add_Synchronization_Location, _initialSyncDir);

      if (directory != null)
      {
        // The chosen folder becomes the starting folder for the next add.
        _initialSyncDir = directory;
        // Each new location starts with the first export option. An empty option list makes the
        // indexer throw.
        SyncLocations.Add(new SyncLocation(directory, FileExportOptions[0]));
      }
    }

    public void RemoveSyncLocation()
    {
      // With no selection, or an item not in the collection, Remove returns false and the
      // collection is left unchanged.
      SyncLocations.Remove(_selectedSyncLocation);
    }

    public void SetSyncSelectedItem(SyncLocation syncLocation)
    {
      _selectedSyncLocation = syncLocation;
      // AllowSyncLocationRemoval is computed from the selection, so the binding has to be told to
      // read it again.
      NotifyChanged("AllowSyncLocationRemoval");
    }

    public IOptionsModel OptionsModel
    {
      get
      {
        return _optionsModel;
      }
    }

    public List<FileImportExportOption> FileExportOptions
    {
      get { return _fileImportExportOptionProvider.ExportOptions; }
    }

    public ObservableCollection<SyncLocation> SyncLocations
    {
      get
      {
        return _optionsModel.SyncLocations;
      }
    }

    public bool AllowSyncLocationRemoval
    {
      get
      {
        return _selectedSyncLocation != null;
      }
    }

    public bool IsGridColorWidthHeightAuto
    {
      get { return OptionsModel.IsGridColorWidthHeightAuto; }
      set 
      {
        OptionsModel.IsGridColorWidthHeightAuto = value;
        NotifyChanged("IsGridColorWidthHeightAuto");
        // Turning auto on resets the size to its default and announces the new value. Turning it
        // off keeps the current size.
        if (value)
        {
          OptionsModel.SetDefaultGridColorWidthHeight();
          NotifyChanged("GridColorWidthHeight");
        }
      }
    }

    public double GridColorWidthHeight
    {
      get { return OptionsModel.GridColorWidthHeight; }
      // Setting the size raises no notification here. Only the auto toggle announces changes to
      // it.
      set
      {
        OptionsModel.GridColorWidthHeight = value;
      }
    }

    public bool IsDeltaEToleranceVisible
    {
      get
      {
        return _optionsModel.IsDeltaEToleranceVisible;
      }
    }

    public string ShowColorNameOptionText
    {
      get
      {
        // The permission check picks between two resource labels for the same option.
        return _appLevelModel.IsShowingColorCategoryAllowed
                 ? Resources.OptionsDialogModel_ShowColorNameOptionText_Standard
                 : Resources.OptionsDialogModel_ShowColorNameOptionText_FanDeck;
      }
    }

    public string ShowColorCategoryOptionText
    {
      get
      {
        return _appLevelModel.IsShowingColorCategoryAllowed
                 ? Resources.OptionsDialogModel_ShowColorCategoryOptionText_Standard
                 : Resources.OptionsDialogModel_ShowColorCategoryOptionText_FanDeck;
      }
    }

    public bool IsBridgeGamutWarningsOptionVisible
    {
      get { return _appLevelModel.IsBridgingToProfilesAllowed; }
    }

    // INotifyPropertyChanged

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
