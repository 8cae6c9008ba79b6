using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using log4net;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.TaskProcessing;
using WelroLio.Core.Utility;
using WelroLio.Properties;

namespace WelroLio.Core.Config
{
    [InjectedSingleton]
    public class ShutdownLoadModel : BaseWorkProgressModel, IShutdownLoadModel
    {
        #region Constructors

        public ShutdownLoadModel(IPaletteStateTracker paletteStateTracker, IFileUtility fileUtility,
            IAppFileUtility appFileUtility, IPaletteStorageModel paletteStorageModel, IFilterViewModel filterViewModel,
            IShutdownPluginModel shutdownPluginModel, IUserStateModel userStateModel)
        {
            _paletteStateTracker = paletteStateTracker;
            _fileUtility = fileUtility;
            _appFileUtility = appFileUtility;
            _paletteStorageModel = paletteStorageModel;
            _filterViewModel = filterViewModel;
            _shutdownPluginModel = shutdownPluginModel;
            _userStateModel = userStateModel;
        }

        #endregion

        #region Business Logic

        public override void StartWork()
        {
            if (IsLogDebugEnabled)
            {
                Log.Debug("Starting init work in shutdown model");
            }

            // Any state still in the library filter control needs to be cleared out and released.
            _filterViewModel.ResetAndClose();

            _bridgeFolderBackupPath = MoveDirToBackupDir(SpecialAppFolder.BridgePalettes, SpecialAppFolder.BridgePalettesBackup);
            if (_shutdownPluginModel.ShouldStoreDevicePalettes)
            {
                _deviceFolderBackupPath = MoveDirToBackupDir(SpecialAppFolder.DevicePalettes, SpecialAppFolder.DevicePalettesBackup);
            }
            _userFolderBackupPath = MoveDirToBackupDir(SpecialAppFolder.UserPalettes, SpecialAppFolder.UserPalettesBackup);

            _bridgeFolderPath = _appFileUtility.GetSpecialAppFolder(SpecialAppFolder.BridgePalettes);
            _deviceFolderPath = _appFileUtility.GetSpecialAppFolder(SpecialAppFolder.DevicePalettes);
            _userFolderPath = _appFileUtility.GetSpecialAppFolder(SpecialAppFolder.UserPalettes);

            _currentPhase = ShutdownPhase.StoreDigitalBridges;

            SetWorkMessage(Resources.ShutdownLoadModel_Shutting_down_application____);

            if (IsLogDebugEnabled)
            {
                Log.Debug("Done with init work in shutdown model.");
            }
        }

        private string MoveDirToBackupDir(SpecialAppFolder dirKey, SpecialAppFolder backupDirKey)
        {
            string folderPath = _appFileUtility.GetSpecialAppFolder(backupDirKey);
            _fileUtility.MoveDirectory(_appFileUtility.GetSpecialAppFolder(dirKey), folderPath);

            return folderPath;
        }

        public override bool ProcessNextWorkUnit()
        {
            if (IsLogDebugEnabled)
            {
                Log.DebugFormat("Processing next work unit for load phase {0}", _currentPhase);
            }

            switch (_currentPhase)
            {
                case ShutdownPhase.StoreDigitalBridges:
                    StorePalette(_paletteStateTracker.BridgePalettes, _bridgeFolderPath);
                    break;

                case ShutdownPhase.StoreDevicePalettes:
                    StorePalette(_paletteStateTracker.DevicePalettes, _deviceFolderPath);
                    break;

                case ShutdownPhase.StoreUserPalettes:
                    StorePalette(_paletteStateTracker.UserPalettes, _userFolderPath);
                    break;

                case ShutdownPhase.StoreContainerStructureAndUserState:
                    SetWorkMessage(Resources.ShutdownLoadModel_Storing_library_and_folder_structure____);

                    StoreContainerStructureAndUserState();
                    break;

                default:
                    throw new ApplicationException("Unhandled currentPhase.");
            }

            if (IsLogDebugEnabled)
            {
                Log.Debug("Shutdown work was done successfully on work unit.");
            }

            return true;
        }

        private void StoreContainerStructureAndUserState()
        {
            // We don't write content information because that information is already written in 
            // each of the digitalbridge format files.
            _userStateModel.GenerateAndWrite();

            _fileUtility.DeleteDirectory(_bridgeFolderBackupPath);
            if (_deviceFolderBackupPath != null)
            {
                _fileUtility.DeleteDirectory(_deviceFolderBackupPath);
            }
            _fileUtility.DeleteDirectory(_userFolderBackupPath);
        }

        private void StorePalette(IList<Palette> exportPalettes, string rootExportPath)
        {
            if (_currentExportIndex >= exportPalettes.Count)
            {
                return;
            }

            var palette = exportPalettes[_currentExportIndex++];
            bool setErrorMessage = false;
            string fileExportError = null;

            try
            {
                if (IsLogDebugEnabled)
                {
                    Log.DebugFormat("Converting palette [{0}]", palette.Name);
                }

                _paletteStorageModel.StorePalette(palette, rootExportPath);

                if (IsLogDebugEnabled)
                {
                    Log.Debug("Finished converting palette");
                }
            }
            catch (ApplicationException convertError)
            {
                var failedFilePath = _paletteStorageModel.GetPaletteSavePath(palette, rootExportPath);

                if (IsLogErrorEnabled)
                {
                    Log.ErrorFormat("Got an error while converting palette [{0}] to file{1}{2}{3}",
                        palette.Name, failedFilePath, Environment.NewLine, convertError);
                }

                setErrorMessage = true;
                fileExportError = string.Format(Resources.ShutdownLoadModel_Failed_to_export_file___0_,
                    _fileUtility.GetFileNameWithoutExtension(failedFilePath));

                if (IsLogDebugEnabled)
                {
                    Log.DebugFormat("Firing work error message [{0}] for file [{1}]", fileExportError, failedFilePath);
                }

                FireWorkErrorMessage(fileExportError);
            }

            if (setErrorMessage)
            {
                SetWorkMessage(fileExportError);
            }
            else
            {
                SetWorkMessage(string.Format(Resources.ShutdownLoadModel_Synchronizing_library,
                    palette.Name));
            }
        }

        public override bool ProcessWorkOnUIThread()
        {
            if (IsLogDebugEnabled)
            {
                Log.DebugFormat("Processing work on the UI thread for load phase {0}", _currentPhase);
            }

            bool moreLoadWork = true;

            switch (_currentPhase)
            {
                case ShutdownPhase.StoreDigitalBridges:
                    if (!ProcessExportedFiles(_paletteStateTracker.BridgePalettes))
                    {
                        _currentPhase = _shutdownPluginModel.ShouldStoreDevicePalettes
                                            ? ShutdownPhase.StoreDevicePalettes
                                            : ShutdownPhase.StoreUserPalettes;
                    }

                    break;

                case ShutdownPhase.StoreDevicePalettes:
                    if (!ProcessExportedFiles(_paletteStateTracker.DevicePalettes))
                    {
                        _currentPhase = ShutdownPhase.StoreUserPalettes;
                    }

                    break;

                case ShutdownPhase.StoreUserPalettes:
                    if (!ProcessExportedFiles(_paletteStateTracker.UserPalettes))
                    {
                        _currentPhase = ShutdownPhase.StoreContainerStructureAndUserState;
                    }

                    break;

                case ShutdownPhase.StoreContainerStructureAndUserState:
                    moreLoadWork = false;
                    break;

                default:
                    throw new ApplicationException("Unhandled currentPhase.");
            }

            if (IsLogDebugEnabled)
            {
                Log.DebugFormat("Done with work on the UI thread. Current load phase: {0}.", _currentPhase);
            }

            return moreLoadWork;
        }

        private bool ProcessExportedFiles(ICollection<Palette> palettes)
        {
            if (_currentExportIndex == palettes.Count)
            {
                _currentExportIndex = 0;
                return false;
            }
            return true;
        }

        #endregion

        #region Private types

        private enum ShutdownPhase
        {
            StoreDigitalBridges,
            StoreDevicePalettes,
            StoreUserPalettes,
            StoreContainerStructureAndUserState
        }

        #endregion

        #region Data

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;
        private static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;

        private readonly IPaletteStateTracker _paletteStateTracker;
        private readonly IFileUtility _fileUtility;
        private readonly IAppFileUtility _appFileUtility;
        private readonly IPaletteStorageModel _paletteStorageModel;
        private readonly IFilterViewModel _filterViewModel;
        private readonly IShutdownPluginModel _shutdownPluginModel;
        private readonly IUserStateModel _userStateModel;

        private string _bridgeFolderPath;
        private string _bridgeFolderBackupPath;

        private string _deviceFolderPath;
        private string _deviceFolderBackupPath;

        private string _userFolderPath;
        private string _userFolderBackupPath;

        private ShutdownPhase _currentPhase = ShutdownPhase.StoreDigitalBridges;

        private int _currentExportIndex;

        #endregion
    }
}
