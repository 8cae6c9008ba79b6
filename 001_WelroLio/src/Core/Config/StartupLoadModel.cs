using System;
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.Bridging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.ItemObjectSupport;
using WelroLio.Core.Models;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.TaskProcessing;
using WelroLio.Core.Update;
using WelroLio.Core.Utility;
using WelroLio.Properties;

namespace WelroLio.Core.Config
{
	/// <summary>
	/// Startup job run in two halves per step: ProcessNextWorkUnit does the loading work and
	/// ProcessWorkOnUIThread then advances _currentPhase, so the phase only ever changes in the
	/// UI-thread half.
	/// </summary>
	[InjectedSingleton]
	public class StartupLoadModel : BaseWorkProgressModel, IStartupLoadModel
	{
		#region Fields


		// Injected
		private readonly IPaletteStateTracker _paletteStateTracker;
		private readonly IFileUtility _fileUtility;
		private readonly IAppFileUtility _appFileUtility;
		private readonly IPaletteItemBuilder _paletteItemBuilder;
		private readonly IItemStateTracker _itemStateTracker;
		private readonly IUserStateModel _userStateModel;
		private readonly IImageLoadBackgroundWorker _imageLoadBackgroundWorker;
		private readonly IOptionsModel _optionsModel;
		private readonly IAppDiscoverer _appDiscoverer;
		private readonly IAppLevelModel _appLevelModel;
		private readonly IUpdateCheckModel _updateCheckModel;
		private readonly IPaletteStorageModel _paletteStorageModel;
		private readonly IAutoBridgeToProcessor _autoBridgeToProcessor;
		private readonly IBridgeToItemListManager _bridgeToItemListManager;
		private readonly IDeviceStateTracker _deviceStateTracker;
		private readonly IImageCache _imageCache;
		private readonly IItemObjectFactory _itemObjectFactory;
		private readonly IStartupPluginModel _startupPluginModel;
		private readonly IBridgeToItemNameResolver _bridgeToItemNameResolver;
		private readonly IPaletteListModel _paletteListModel;
		private readonly IPaletteExpirationModel _paletteExpirationModel;
		private readonly IDelegateHelper _delegateHelper;

		// Progress phase tracking
		private IList<string> _systemPaletteFiles;
		private IList<string> _bridgePaletteFiles;
		private IList<string> _devicePaletteFiles;
		private IList<string> _userPaletteFiles;
		private StartupPhase _currentPhase;
		/// <summary>
		/// Shared by all four palette file lists; ProcessImportedPalettes resets it to zero when a
		/// list is used up so the next list starts from its first file.
		/// </summary>
		private int _currentImportIndex;

		private ContainerItem _defaultImageContainer;
		/// <summary>
		/// Set in the work half of CheckForUpdates and read in the UI half, where NotifyOfUpdate is
		/// called only when it is true.
		/// </summary>
		private bool _hasUpdates;

		// We need to record if we have updates to notify after finishing load

		private IList<Palette> _currentImportedPalettes;

		private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;
		private static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;

		/* We are a long running job that implements the IBaseWorkProgressModel
		 * the purpose of that is to track progress on our job and notify any subscribers
		 * of work progress information. The contract of IBaseWorkProgressModel specified that
		 * the Start method will be called on the IBaseTaskProcessor thread, and the ProcessNextWorkUnit
		 * method will be called on the IBaseTaskProcessor thread and the ProcessWorkOnUIThread will 
		 * be going through this crazy procedure to do it's job. Below we will define the phases that
		 * we will use to enforce ordering and determine which function needs to be called */

		// Declarations for the load phases, these are used between breaking up the ProcessWorkUnitOnUIThread processing

		private enum StartupPhase
		{
			// The phases
			CheckForUpdates,
			LoadSystemPalettes,
			LoadAdditionalSystemPalettes,
			LoadDigitalBridges,
			LoadDefaultImages,
			LoadDevicePalettes,
			LoadUserPalettes,
			LoadContainerStructureAndUserState,
			AppDiscovery
		}

		#endregion
		#region ctors

		public StartupLoadModel(IPaletteStateTracker paletteStateTracker, IFileUtility fileUtility, IAppFileUtility appFileUtility, IPaletteItemBuilder paletteItemBuilder,
			IItemStateTracker itemStateTracker, IUserStateModel userStateModel, IImageLoadBackgroundWorker imageLoadBackgroundWorker,
			IOptionsModel optionsModel, IAppDiscoverer appDiscoverer, IAppLevelModel appLevelModel, IUpdateCheckModel updateCheckModel, IPaletteStorageModel paletteStorageModel,
			IAutoBridgeToProcessor autoBridgeToProcessor, IBridgeToItemListManager bridgeToItemListManager, IDeviceStateTracker deviceStateTracker,
			IImageCache imageCache, IItemObjectFactory itemObjectFactory, IStartupPluginModel startupPluginModel, IBridgeToItemNameResolver bridgeToItemNameResolver,
			IPaletteListModel paletteListModel, IPaletteExpirationModel paletteExpirationModel, IDelegateHelper delegateHelper)
		{
			// Injected
			_paletteStateTracker = paletteStateTracker;
			_fileUtility = fileUtility;
			_appFileUtility = appFileUtility;
			_paletteItemBuilder = paletteItemBuilder;
			_itemStateTracker = itemStateTracker;
			_userStateModel = userStateModel;
			_imageLoadBackgroundWorker = imageLoadBackgroundWorker;
			_optionsModel = optionsModel;
			_appDiscoverer = appDiscoverer;
			_appLevelModel = appLevelModel;
			_updateCheckModel = updateCheckModel;
			_paletteStorageModel = paletteStorageModel;
			_autoBridgeToProcessor = autoBridgeToProcessor;
			_bridgeToItemListManager = bridgeToItemListManager;
			_deviceStateTracker = deviceStateTracker;
			_imageCache = imageCache;
			_itemObjectFactory = itemObjectFactory;
			_startupPluginModel = startupPluginModel;
			_bridgeToItemNameResolver = bridgeToItemNameResolver;
			_paletteListModel = paletteListModel;
			_paletteExpirationModel = paletteExpirationModel;
			_delegateHelper = delegateHelper;

			if (IsLogDebugEnabled)
			{
				Log.Debug("Starting watching options for sync location changes ...");
			}

            // Start watching for changes to the sync storage area
            InjectionContainerHolder.GetInstanceWith<IOptionsWatcher, PaletteList>(_paletteStateTracker.UserPalettes);

			if (IsLogDebugEnabled)
			{
				Log.Debug("Done creating startup model.");
			}
		}

		#endregion

		/// <summary>
		/// Builds every file list before any phase runs, so backup folders are moved into place
		/// before anything is read from the primary folders.
		/// </summary>
		public override void StartWork()
		{
			// We use this decision when we need to decide if one the phases to determine
			// whether we go through or not.

			if (IsLogDebugEnabled) Log.Debug("Starting init work in startup model ...");

			// Initialize our variables

			_currentImportIndex = 0;

			// Setup the file lists for the files we are going to import

			var supportedLoadFileExtensions = new[] { ".cxf", ".cxfz", ".bplt" };
			// System palettes are not passed through ProcessBackupDirectory, so they have no
			// backup folder to restore.
			_systemPaletteFiles = _fileUtility.GetFullPathsOfFilesInDir(_appFileUtility.GetSpecialAppFolder(SpecialAppFolder.SystemPalettes), true, supportedLoadFileExtensions);
			if (IsLogDebugEnabled) Log.DebugFormat("Found {0} system palettes to process.", _systemPaletteFiles.Count);

			// Bridge, device and user lists are built the same way: restore the backup folder if
			// one exists, then list the primary folder.
			_bridgePaletteFiles = ProcessBackupDirectoryAndGetFilePaths(SpecialAppFolder.BridgePalettes, SpecialAppFolder.BridgePalettesBackup, supportedLoadFileExtensions);
			_devicePaletteFiles = ProcessBackupDirectoryAndGetFilePaths(SpecialAppFolder.DevicePalettes, SpecialAppFolder.DevicePalettesBackup, supportedLoadFileExtensions);
			_userPaletteFiles = ProcessBackupDirectoryAndGetFilePaths(SpecialAppFolder.UserPalettes, SpecialAppFolder.UserPalettesBackup, supportedLoadFileExtensions);

			// The starting phase is chosen here; when the update check is off, the job begins
			// straight at LoadSystemPalettes.
			if (_optionsModel.CheckForUpdatesAtLaunch)
			{
				if (IsLogDebugEnabled) Log.Debug("Checking for updates will be performed as part of startup.");

				// Handle Update Messaging right at launch?
				_currentPhase = StartupPhase.CheckForUpdates;
				SetWorkMessage(Resources.UpdateCheckModel_Checking_for_updates);
			}
			else
			{
				_currentPhase = StartupPhase.LoadSystemPalettes;
				SetWorkMessage(Resources.StartupLoadModel_Initializing_Application);
			}

			if (IsLogDebugEnabled) Log.Debug("Done with init work in startup model.");
		}

		/// <summary>
		/// Move the backup directory of palettes into it's primary location if a backup directory exists.
		/// Processes any recent work CxF the application did before the last termination.
		/// </summary>
		/// <param name="folderType">The type of directory, for processing backup and logging purposes.</param>
		/// <param name="backupFolderType">The type of backup directory.</param>
		/// <param name="supportedLoadFileExtensions">The file types the application wants to process.</param>
		/// <returns>A list of file paths, sorted by filename, to files in the primary directory.</returns>
		private IList<string> ProcessBackupDirectoryAndGetFilePaths(SpecialAppFolder folderType, SpecialAppFolder backupFolderType, string[] supportedLoadFileExtensions)
		{
			// Must come before the listing below, or the files from the folder about to be
			// replaced would be listed.
			ProcessBackupDirectory(folderType, backupFolderType);
			var result = _fileUtility.GetFullPathsOfFilesInDir(_appFileUtility.GetSpecialAppFolder(folderType), extensionsToInclude: supportedLoadFileExtensions);
			if (IsLogDebugEnabled) Log.DebugFormat("Found {0} {1} to process.", result.Count, folderType);
			return result;
		}

		/// <summary>
		/// If the backup palettes exist, move the backup to the primary location for loading. This replaces the
		/// primary directory if it exists preventing main thread from loading out of date palettes.
		/// </summary>
		private void ProcessBackupDirectory(SpecialAppFolder dirKey, SpecialAppFolder backupDirKey)
		{
			// If backup Bridges exist, move them to Bridges
			string backupDir = _appFileUtility.GetSpecialAppFolder(backupDirKey);
			if (!_fileUtility.DirectoryExists(backupDir))
			{
				if (IsLogDebugEnabled) Log.DebugFormat("Backup directory {0} was not found.", backupDirKey);
				return;
			}

			string dir = _appFileUtility.GetSpecialAppFolder(dirKey);
			// The primary folder is deleted before the move so the backup takes its place entirely
			// and no old files remain beside it.
			_fileUtility.DeleteDirectory(dir);
			_fileUtility.MoveDirectory(backupDir, dir);

			if (IsLogDebugEnabled) Log.DebugFormat("Relocated backup directory {0} to the primary location.", backupDirKey);
		}

		/// <summary>
		/// Always returns true; the job ends only when ProcessWorkOnUIThread returns false.
		/// </summary>
		public override bool ProcessNextWorkUnit()
		{
			if (IsLogDebugEnabled) Log.DebugFormat("Processing next work unit for load phase {0} ...", _currentPhase);

			switch (_currentPhase)
			{
				case StartupPhase.CheckForUpdates:
					// check for updates
					if (IsLogDebugEnabled) Log.Debug("Checking for updates ...");
					_hasUpdates = _updateCheckModel.IsUpdateAvailable;
					if (IsLogDebugEnabled) Log.DebugFormat("Update check result: {0}.", _hasUpdates);
					break;
				case StartupPhase.LoadSystemPalettes:
					// load files for the system palette lib
					LoadNextPalette(_systemPaletteFiles, PaletteTypes.System, Resources.StartupLoadModel_Loaded_library___0______);
					break;
				case StartupPhase.LoadAdditionalSystemPalettes:
					// Process the additional palette lib
					_startupPluginModel.LoadAdditionalSystemPalettes();

					// Sort the system palette lib up to this point
					_paletteStateTracker.SystemPalettes.SortByName();
					break;
				case StartupPhase.LoadDigitalBridges:
					// Load only user bridges for this phase
					LoadNextPalette(_bridgePaletteFiles, PaletteTypes.GeneratedBridge, Resources.StartupLoadModel_Loaded_palette___0______);
					break;
				case StartupPhase.LoadDefaultImages:
					// Load the image paths and process them
					if (IsLogDebugEnabled) Log.Debug("Loading default image paths and processing images");
					var optionPath = _appFileUtility.GetSpecialAppFolder(SpecialAppFolder.DefaultImages);
					// Loads the whole default image folder in one call rather than one file per
					// work unit like the palette phases.
					_paletteItemBuilder.Load(new[] {optionPath}, PaletteTypes.Image);
					_paletteItemBuilder.ProcessAll();
					if (IsLogDebugEnabled) Log.Debug("Done loading default image paths and processing images");

					if (_paletteItemBuilder.HasErrorsOrWarnings)
					{
						var errorMessage = _paletteItemBuilder.BuildErrorAndWarningMessage();
						if (IsLogDebugEnabled) Log.DebugFormat("Detected the following error in loading default images: [{0}]", errorMessage);

						FireWorkErrorMessage(errorMessage);
					}

					_defaultImageContainer = _paletteItemBuilder.RootContainerItem;
					// RootContainerItem can be null; the UI half and CreateResourceStructure both
					// skip the images node in that case.
					if (_defaultImageContainer != null)
					{
						_defaultImageContainer.ContainerType = ContainerTypes.Custom;
						_defaultImageContainer.Name = _appLevelModel.DefaultImagesNodeName;
						_defaultImageContainer.IsExpanded = false;
						SetWorkMessage(Resources.StartupLoadModel_Loading_default_images____);
					}
					break;
				case StartupPhase.LoadDevicePalettes:
					// Load the device colors
					LoadNextPalette(_devicePaletteFiles, PaletteTypes.Device, Resources.StartupLoadModel_Loaded_palette___0______);
					break;
				case StartupPhase.LoadUserPalettes:
					// Load the User palettes
					LoadNextPalette(_userPaletteFiles, PaletteTypes.User, Resources.StartupLoadModel_Loaded_palette___0______);
					break;
				case StartupPhase.LoadContainerStructureAndUserState:
					SetWorkMessage(Resources.StartupLoadModel_Loading_library_structure____);

					// Add the System palettes to the ItemStateTracker
					AddPalettesToRootItem(_itemStateTracker.SystemPalettesRootItem, _paletteStateTracker.SystemPalettes);

					// Create the resource structure
					CreateResourceStructure();

					// Process the UserState model
					var hasUserState = _userStateModel.ReadAndProcess();

					// If we have user state then we add the user palettes to the end of the truncated list
					if (hasUserState)
					{
						// We will have loaded the user state which will have added some palettes for us
						AddMissingPalettesToRootItem(_itemStateTracker.BridgePalettesRootItem, _paletteStateTracker.BridgePalettes);

						// We may have had device colors partially added to the user colors which needs to be fixed up with the appropriate colors
						AddMissingPalettesToRootItem(_itemStateTracker.UserPalettesRootItem, _paletteStateTracker.UserPalettes);

						// And record that we need to start the image loading background thread because we have an image ready to load when we
						// got the truncated list. It is safe to start the thread now with out WPF/Multi-threading issues because the UI thread
						// has now effectively finished.

						_imageLoadBackgroundWorker.Configure(_itemStateTracker.UserPalettesRootItem);
					    // The image worker only starts when user state was read; with no user
					    // state it is never started here.
					    _imageLoadBackgroundWorker.BeginRun();
					}
					else
					{
						// We might have replaced the default bridges with whatever the user has in their storage. Need to reconcile this.
						AddPalettesToRootItem(_itemStateTracker.BridgePalettesRootItem, _paletteStateTracker.BridgePalettes);
						AddPalettesToRootItem(_itemStateTracker.UserPalettesRootItem, _paletteStateTracker.UserPalettes);
					}

                    //
				    // Apply the saved AutoBridgeTo settings
                    //
				    ApplyAutoBridgeToSettingsToRootLists();

					// The palette list holds every palette loaded; their expiration is checked once, in the background.
					_paletteListModel.AddPalettes(_paletteStateTracker.AllPaletteLists.SelectMany(list => list).Cast<IPalette>().ToList());
					_delegateHelper.BeginInvoke(_paletteExpirationModel.CheckAllPalettesExpiration);

					break;
				case StartupPhase.AppDiscovery:
					// Load the public app data and generate the Applications node.
					SetWorkMessage(Resources.StartupLoadModel_Finding_applications_to_synchronize_with____);
					_appDiscoverer.AddDefaultSyncLocationsToOptions();
					break;
			    default:
			        {
			            // Reaching this means a StartupPhase value was added without a case here.
			            throw new ApplicationException("Unhandled currentPhase.");
			        }
			}

			return true;
		}

        // 
        // Method to apply auto-bridge to settings.
        //
	    private void ApplyAutoBridgeToSettingsToRootLists()
	    {
	        var allPalettes = _paletteStateTracker.AllPaletteLists.ToArray();
            _bridgeToItemNameResolver.CheckMissingBridgeItemState(allPalettes);

            // ASSUMPTION: This method correctly handles the situation when settings are null.
            _autoBridgeToProcessor.ApplyAutoBridgeToSettings(new[] {
                    _paletteStateTracker.ResourcePalettes,
                    _paletteStateTracker.UserPalettes
                });
	    }

	    /// <summary>
		/// Import CxF data and determine if it imported without errors or not. If there was an error,
		/// then the error messages will have been recorded and we will display them within the UI later.
		/// The current index, list of fileNames to include and message string format are used to determine which
		/// file to process.
		/// </summary>
		/// <param name="fileList">The list of file names to import, file types will be limited to .cxf and .bplt files</param>
		/// <param name="paletteType">The type of Palette which will be applied to the palette within the list</param>
		/// <param name="loadedFormatString">A format string that with {0} that will be applied to the message to be displayed on the UI</param>
		private void LoadNextPalette(IList<string> fileList, PaletteTypes paletteType, string loadedFormatString)
		{
			// When the index has passed the end, nothing is loaded and _currentImportedPalettes
			// keeps the previous value, which is cleared after every UI step.
			if (_currentImportIndex >= fileList.Count)
			{
				return;
			}

			// The index moves forward before the load, so a file that fails is skipped and never
			// retried.
			var fileName = fileList[_currentImportIndex++];
		    var hasError = false;
		    string errorMessage = null;

		    try
			{
                if (IsLogDebugEnabled) Log.DebugFormat("Converting palette of type {0} from file [{1}]", paletteType, fileName);
				_currentImportedPalettes = _paletteStorageModel.LoadPalettes(fileName, paletteType);
                if (IsLogDebugEnabled) Log.Debug("Finished converting palette from file");
			}
			catch (ApplicationException ex)
			{
                if (IsLogErrorEnabled) Log.ErrorFormat("Got an error while loading palette from file [{0}]{1}{2}", fileName, Environment.NewLine, ex);
			    // An empty list rather than null, so ProcessImportedPalettes still runs the
			    // end-of-list check and the phase keeps moving after a failure.
			    _currentImportedPalettes = new List<Palette>();
			    hasError = true;

			    errorMessage = String.Format(Resources.PaletteItemBuilder_Failed_to_import_file_0, _fileUtility.GetFileNameWithoutExtension(fileName));
                if (IsLogDebugEnabled) Log.DebugFormat("Firing work error message [{0}] for file [{1}]", errorMessage, fileName);
                FireWorkErrorMessage(errorMessage);
			}

            if (hasError)
            {
                SetWorkMessage(errorMessage);
            }
            else
            {
                // Uses the first palette's name from the file, or an empty string when the file
                // held no palettes.
                SetWorkMessage(String.Format(loadedFormatString, _currentImportedPalettes.Count > 0 ? _currentImportedPalettes[0].Name : String.Empty));
            }
		}

		/// <summary>
		/// This function is called after a load has occurred, transferring the imported
		/// palettes to the list.
		/// </summary>
		/// <param name="listToAddTo"></param>
		/// <param name="fileListToCheck"></param>
		/// <returns>False when there is nothing left to process, indicating that the client should move on to the next phase</returns>
		private bool ProcessImportedPalettes(ICollection<Palette> listToAddTo, ICollection<string> fileListToCheck)
		{
			var result = true;
			// The imported palettes are in _currentImportedPalettes if we didn't get an error
			if (_currentImportedPalettes == null)
			{
                // There is no imported palette to process
                if (IsLogDebugEnabled) Log.Debug("Found no imported palettes to process");

			    // With null, the caller treats the phase as done even when files remain.
			    return false;
			}

			foreach (var sharedPalette in _currentImportedPalettes)
			{
                if (IsLogDebugEnabled) Log.DebugFormat("Processing imported palette {0}", sharedPalette.Name);
				listToAddTo.Add(sharedPalette);
			}

			// Advance to next phase if there is no more files to process in the pallete to progress
			if (_currentImportIndex == fileListToCheck.Count)
			{
				_currentImportIndex = 0;
			    result = false;
			}

			return result;
		}

		/// <summary>
		/// Makes use of the invokation on the UI thread to perform work that requires synchronous
		/// service. The phases make use of the _currentPhase local property
		/// to decide how to deal with the work. Comments describe the phases and their relationships
		/// to each other.
		/// </summary>
		public override bool ProcessWorkOnUIThread()
		{
            if (IsLogDebugEnabled) Log.DebugFormat("Processing work on the UI thread for load phase {0}", _currentPhase);

			bool result = true;

			switch (_currentPhase)
			{
				case StartupPhase.CheckForUpdates:
					if (_hasUpdates)
					{
						_updateCheckModel.NotifyOfUpdate();
					}

					_currentPhase = StartupPhase.LoadSystemPalettes;
					break;
				case StartupPhase.LoadSystemPalettes:
					// Stays in this phase, one file per cycle, until ProcessImportedPalettes
					// returns false.
					if (!ProcessImportedPalettes(_paletteStateTracker.SystemPalettes, _systemPaletteFiles))
					{
						// Need to remove the singleton which creates the item to bridgeTo from for the system palettes
						_bridgeToItemListManager.ClearList();
						_currentPhase = StartupPhase.LoadAdditionalSystemPalettes;
					}
					break;
				case StartupPhase.LoadAdditionalSystemPalettes:
					_currentPhase = StartupPhase.LoadDigitalBridges;
					break;
				case StartupPhase.LoadDigitalBridges:
					// Check load of files
					if (!ProcessImportedPalettes(_paletteStateTracker.BridgePalettes, _bridgePaletteFiles))
					{
						// If that has completed, move on, otherwise keep processing imported palettes
						MoveToNextPhaseAfterLoadDigitalBridges();
					}
					break;
				case StartupPhase.LoadDefaultImages:
					if (_defaultImageContainer != null)
					{
						// Add each of the palettes to the ImagesResourceList for use by Image View Bridges
						foreach (var paletteItem in _defaultImageContainer.Items)
						{
							// A hard cast; the default images folder is expected to give only
							// ImagePaletteItem children.
							var imagePaletteItem = (ImagePaletteItem)paletteItem;
							if (IsLogDebugEnabled) Log.DebugFormat("Adding image resource palette {0}", imagePaletteItem.Palette.Name);
							_paletteStateTracker.ResourcePalettes.Add((Palette)imagePaletteItem.Palette);
						}
						_defaultImageContainer.Icon = _imageCache.GetImage("DefaultImagesIcon.tiff");
					}

					MoveToNextPhaseAfterLoadDefaultImages();
					break;
				case StartupPhase.LoadDevicePalettes:
					if (!ProcessImportedPalettes(_paletteStateTracker.DevicePalettes, _devicePaletteFiles))
					{
						MoveToNextPhaseAfterLoadDevicePalettes();
					}
					break;
				case StartupPhase.LoadUserPalettes:
					// Check load of files
					if (!ProcessImportedPalettes(_paletteStateTracker.UserPalettes, _userPaletteFiles))
					{
						// If done loading user palettes procced to next phase
						_currentPhase = StartupPhase.LoadContainerStructureAndUserState;
					}
					break;
				case StartupPhase.LoadContainerStructureAndUserState:
					// If the user has turned off App Discovery in Options, don't do this
					if (_optionsModel.RunAppDiscoveryOnStartup)
					{
						_currentPhase = StartupPhase.AppDiscovery;
					}
					else
					{
						// Returning false ends the job, so AppDiscovery runs only when the option
						// is on.
						result = false;
					}
					break;
				case StartupPhase.AppDiscovery:
					result = false;
					break;
			    default:
			        {
			            throw new ApplicationException("Unhandled currentLoadPhase.");
			        }
			}

            // Cleared after each UI step so the next cycle cannot add the same palettes again when
            // no new file was loaded.
            if (_currentImportedPalettes != null)
            {
                _currentImportedPalettes.Clear();   
            }

            if (IsLogDebugEnabled) Log.DebugFormat("Done with work on the UI thread. Current load phase: {0}.", _currentPhase);
			return result;
		}

		/// <summary>
		/// If the default palette is set for this version of the product then we need to
		/// load the default image palette from wherever it is located in the application folder
		/// </summary>
		private void MoveToNextPhaseAfterLoadDigitalBridges()
		{
			if (_optionsModel.LoadDefaultImageContainerAtStartup)
			{
				_currentPhase = StartupPhase.LoadDefaultImages;
				return;
			}
			MoveToNextPhaseAfterLoadDefaultImages();
		}

		private void MoveToNextPhaseAfterLoadDefaultImages()
		{
			// Load the device palettes if the IStartupPluginModel specifies it
			if (_startupPluginModel.ShouldLoadDevicePalettes)
			{
				_currentPhase = StartupPhase.LoadDevicePalettes;
				return;
			}
			MoveToNextPhaseAfterLoadDevicePalettes();
		}

		private void MoveToNextPhaseAfterLoadDevicePalettes()
		{
			// This will start sending NotifyDeviceCenterChanged event messages
			_deviceStateTracker.ListenForDeviceCenterEvents = true;
			_currentPhase = StartupPhase.LoadUserPalettes;
		}

		/// <summary>
		/// If the palette isn't found, then it should be added to the end of the ItemList
		/// </summary>
		private void AddMissingPalettesToRootItem(ContainerItem userPalettesRootItem, IEnumerable<Palette> userPalettes)
		{
			foreach (var userPalette in userPalettes)
			{
				if (!userPalettesRootItem.HasPaletteItemInContainer(userPalette))
				{
					// Append the item
					userPalettesRootItem.Items.Add(_itemObjectFactory.CreatePaletteItem(userPalette));
				}
			}
		}

		/// <summary>
		/// This function will create the resource structure for the Application. The resource
		/// structure will contain the default images. Changes to the resource in memory don't
		/// change the domain: we always refresh the Applications node on restart
		/// </summary>
		private void CreateResourceStructure()
		{
			if (IsLogDebugEnabled) Log.Debug("Creating resource structure for item state tracker");
			var addedCount = 0;
			if (_defaultImageContainer != null)
			{
				// addedCount keeps the nodes in a fixed order at the head of the list. For
				// example, with images, display and printer on, they take index 0, 1 and 2 and the
				// portal goes at 3.
				_itemStateTracker.ResourcePalettesRootItem.Items.Insert(addedCount++, _defaultImageContainer);
			}

			// Load the display profile node if it is enabled
			if (_appLevelModel.IsDisplayProfileAllowed)
			{
				_itemStateTracker.ResourcePalettesRootItem.Items.Insert(
					addedCount++, _itemObjectFactory.CreateSimpleItem(Resources.StartupLoadModel_Display, SimpleItemTypes.Display));
			}

			// Load the printer profile node if it is enabled
			if (_appLevelModel.IsPrinterProfileAllowed)
			{
				_itemStateTracker.ResourcePalettesRootItem.Items.Insert(
					addedCount++, _itemObjectFactory.CreateSimpleItem(Resources.StartupLoadModel_Printer, SimpleItemTypes.Printer));
			}

			// Load the portal node if it is enabled
			if (_appLevelModel.IsPortalLinkAllowed)
			{
				_itemStateTracker.ResourcePalettesRootItem.Items.Insert(
					addedCount, _itemObjectFactory.CreateSimpleItem(Resources.StartupLoadModel_Portal, SimpleItemTypes.Portal));
			}
			if (IsLogDebugEnabled) Log.Debug("Done creating resource structure for item state tracker");
		}

		/// <summary>
		/// Add the specified colors to the end of the specified root item of the <see cref="IItemStateTracker" />
		/// </summary>
		/// <param name="rootItem">The container item to which we will append the palettes.</param>
		/// <param name="palettesToAdd">The palettes to add to the item.</param>
		private void AddPalettesToRootItem(ContainerItem rootItem, IEnumerable<Palette> palettesToAdd)
		{
			foreach (var palette in palettesToAdd)
			{
				// Palettes that already have an item in the container are left where they are, so
				// running this again adds nothing new.
				var newItem = rootItem.FindPaletteItemByPalette(palette);
				if (newItem == null)
				{
					newItem = _itemObjectFactory.CreatePaletteItem(palette);
					// Just append to the end 
					rootItem.Items.Add(newItem);
				}
			}
		}
	}
}
