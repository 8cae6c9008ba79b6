using WelroLio.Core.Bridging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Events;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Utility;
using WelroLio.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelroLio.Core.Models
{
    /// <summary>
    /// Builds the palette group tree once, on first access, then refills its contents in place
    /// whenever the palette list changes. Every group field is read and written under _lockObject.
    /// </summary>
    [InjectedSingleton]
    public class PaletteGroupModel : IPaletteGroupModel
    {
        #region Members

        private const string LoadOrderFilePath = @"Resources\FanDeckOrder.plist";
        /// <summary>
        /// Sort key for master standards that are not in the load-order file. For example, with ids
        /// [A, B] in the file, A sorts at 0, B at 1 and any unlisted palette at 1000, so unlisted
        /// palettes come last and are ordered by name. This holds only while the file lists fewer
        /// than 1000 ids.
        /// </summary>
        public const int ForcedHighSortIndex = 1000;

        private readonly IFileUtility _fileUtility;
        private readonly IAppFileUtility _appFileUtility;
        private readonly IDefaultFileExtensionProvider _defaultFileExtensionProvider;
        private readonly IPaletteListModelDelayedSubscriber _paletteListModelDelayedSubscriber;
        private readonly IPaletteListModel _paletteListModel;
        private readonly IInjectionContainer _injectionContainer;
        private readonly IEventAggregatorWrapper _eventAggregator;
        private readonly IAppLevelModel _appLevelModel;
        private readonly object _lockObject = new object();
        private IList<PaletteGroup> _groups;
        private PaletteGroup _masterStandardGroup, _downloadedGroup, _dependentStandardGroup, _bridgedGroup, _userGroup;

        #endregion // Members

        public PaletteGroupModel(IFileUtility fileUtility, IAppFileUtility appFileUtility, IDefaultFileExtensionProvider defaultFileExtensionProvider, IPaletteListModelDelayedSubscriber paletteListModelDelayedSubscriber, IPaletteListModel paletteListModel, IInjectionContainer injectionContainer, IEventAggregatorWrapper eventAggregator, IAppLevelModel appLevelModel)
        {
            _fileUtility = fileUtility;
            _appFileUtility = appFileUtility;
            _defaultFileExtensionProvider = defaultFileExtensionProvider;
            _paletteListModelDelayedSubscriber = paletteListModelDelayedSubscriber;
            _paletteListModel = paletteListModel;
            _injectionContainer = injectionContainer;
            _eventAggregator = eventAggregator;
            _appLevelModel = appLevelModel;

            RegisterListeners();
        }

        private void RegisterListeners()
        {
            // Register a delayed subscription to the palette list changes to regen our lists.
            _paletteListModelDelayedSubscriber.DelayedSubscribe((AllPalettesLoadedEventPayload e) => RepopulateGroups(),
                                                                (PaletteAddedToListEventPayload e) => RepopulateGroups(),
                                                                (PaletteRemovedFromListEventPayload e) => RepopulateGroups());

            _eventAggregator.Subscribe<PaletteReplacedInListEventPayload>(e => RepopulateGroups());
            _eventAggregator.Subscribe<CultureConfiguredEventPayload>(e => RepopulateGroups());

            // Also need to repopulate when a palette is renamed (for localized names), bridge status or status has changed.
            _eventAggregator.Subscribe<PaletteRenamedEventPayload>(e => RepopulateGroups());
            _eventAggregator.Subscribe<PaletteBridgeStatusChangedEventPayload>(e => RepopulateGroups());
            _eventAggregator.Subscribe<PaletteStatusChangedEventPayload>(OnPaletteStatusChanged);
        }

        #region IPaletteGroupModel Members

        /// <summary>
        /// A list of palette groups used by UI views.
        /// </summary>
        public IList<PaletteGroup> Groups
        {
            // The unlocked null check is repeated inside GenerateGroups under the lock, so only
            // one thread builds the groups. Groups start empty and get their palettes only from
            // RepopulateGroups.
            get { return _groups ?? (_groups = GenerateGroups()); }
        }

        private IList<PaletteGroup> GenerateGroups()
        {
            var appDataRootFolder = _appFileUtility.GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser);
            lock (_lockObject)
            {
                // Make sure this wasn't already generated while we were waiting for the lock.
                if (_groups != null) return _groups;

                _masterStandardGroup = new PaletteGroup
                {
                    LocalizedName           = Resources.PaletteGroupModel_Group_MasterStandardsName,
                    LocalizedDescription    = Resources.PaletteGroupModel_Group_MasterStandardsDesc,
                    PaletteOrigin           = PaletteOrigins.SystemProvided,
                    PaletteType             = PaletteTypes.System,
                    SourceDirPath           = _appFileUtility.GetSpecialAppFolder(SpecialAppFolder.SystemPalettes),
                    UsesOverridingPalettesDirPath = true,
                    OverridingPalettesDirPath = _fileUtility.CombinePath(appDataRootFolder, _appFileUtility.AppliedUpdatesFilePath),
                };

                // The order file is read once per generation. Its id positions become the master
                // standards sort key in RepopulateGroups.
                var orderedPaletteReader = _injectionContainer.GetInstance<IPaletteLoadOrderReaderWriter, string>(LoadOrderFilePath);
                _masterStandardGroup.OrderedObjectIds = orderedPaletteReader.ReadPaletteOrderFileAsList();

                // This group holds only subgroups (ShouldGroupContainPalettes is false). Its
                // source folder is the master group's overriding folder, so a downloaded file and
                // a master override share one directory.
                _downloadedGroup = new PaletteGroup
                {
                    LocalizedName = Resources.PaletteGroupModel_Group_Downloaded,
                    PaletteOrigin = PaletteOrigins.Downloaded,
                    PaletteType   = PaletteTypes.System,
                    SourceDirPath = _masterStandardGroup.OverridingPalettesDirPath,
                    ShouldGroupContainPalettes = false,
                    ShouldHideGroupWhenEmpty = !_appLevelModel.AreAllZenviraLiveStandardsAllowed,
                };

                // This group is not added to _groups. It is reachable only as a subgroup of the
                // downloaded group, and only while it has palettes.
                _dependentStandardGroup = new PaletteGroup
                {
                    LocalizedName        = Resources.PaletteGroupModel_Group_DependentStandardsName,
                    LocalizedDescription = Resources.PaletteGroupModel_Group_DependentStandardsDesc,
                    PaletteOrigin        = _downloadedGroup.PaletteOrigin,
                    PaletteType          = _downloadedGroup.PaletteType,
                    SourceDirPath        = _downloadedGroup.SourceDirPath,
                };

                _bridgedGroup = new PaletteGroup
                {
                    LocalizedName = Resources.PaletteGroupModel_Group_Bridges,
                    PaletteOrigin = PaletteOrigins.UserCreated,
                    PaletteType   = PaletteTypes.GeneratedBridge,
                    SourceDirPath = _appFileUtility.BridgePalettesFolderPath,
                };

                _userGroup = new PaletteGroup
                {
                    LocalizedName = Resources.PaletteGroupModel_Group_User,
                    PaletteOrigin = PaletteOrigins.UserCreated,
                    PaletteType   = PaletteTypes.User,
                    SourceDirPath = _appFileUtility.UserPalettesFolderPath,
                };

                // Order matters. Path lookups return the first matching group, and next/previous
                // navigation follows this order. The dependent group is left out on purpose.
                _groups = new List<PaletteGroup> { _masterStandardGroup, _downloadedGroup, _bridgedGroup, _userGroup };
                return _groups;
            }
        }

        /// <summary>
        /// The group representing Master Standards palettes.
        /// </summary>
        public PaletteGroup MasterStandardGroup
        {
            get
            {
                // GenerateGroups takes the same lock again on this thread. C# lock is reentrant,
                // so this does not deadlock.
                lock (_lockObject)
                {
                    // Make sure the groups are generated.
                    if (_groups == null) GenerateGroups();
                    return _masterStandardGroup;
                }
            }
        }

        /// <summary>
        /// Contains all downloaded palettes, and also has a subgroup for downloaded dependent standards.
        /// </summary>
        public PaletteGroup DownloadedGroup
        {
            get
            {
                lock (_lockObject)
                {
                    // Make sure the groups are generated.
                    if (_groups == null) GenerateGroups();
                    return _downloadedGroup;
                }
            }
        }

        public PaletteGroup DependentStandardGroup
        {
            get
            {
                lock (_lockObject)
                {
                    // Make sure the groups are generated.
                    if (_groups == null) GenerateGroups();
                    return _dependentStandardGroup;
                }
            }
        }

        /// <summary>
        /// The group representing Bridges created in the app.
        /// </summary>
        public PaletteGroup BridgedGroup
        {
            get
            {
                lock (_lockObject)
                {
                    // Make sure the groups are generated.
                    if (_groups == null) GenerateGroups();
                    return _bridgedGroup;
                }
            }
        }

        /// <summary>
        /// The group representing User-created palettes.
        /// </summary>
        public PaletteGroup UserGroup
        {
            get
            {
                lock (_lockObject)
                {
                    // Make sure the groups are generated.
                    if (_groups == null) GenerateGroups();
                    return _userGroup;
                }
            }
        }

        /// <summary>
        /// Retrieves the PaletteGroup that the specified file resides in.
        /// </summary>
        /// <param name="filePath">File to look for.</param>
        /// <returns>The found PaletteGroup, or null if none was found.</returns>
        public PaletteGroup GetGroupByStartOfPath(string filePath)
        {
            // The first group, in list order, whose source folder begins with the file's parent
            // folder wins.
            var checkPath = _fileUtility.GetParentFullPath(filePath);			

            foreach (var group in Groups)
            {
                if (group.SourceDirPath.StartsWith(checkPath)) return group;
            }
            return null;
        }

        /// <summary>
        /// Gets the PaletteGroup and full filepath for the specified palette ID.
        /// </summary>
        /// <param name="objectId">The unique ID of the palette to look for.</param>
        /// <param name="paletteGroup">The PaletteGroup to which this palette belongs, or null if it doesn't exist.</param>
        /// <param name="filePath">Full path to the file, or null if it doesn't exist.</param>
        public void GetPalettePathFromObjectId(string objectId, out PaletteGroup paletteGroup, out string filePath)
        {
            paletteGroup = null;
            filePath     = null;

            // For example, id "abc" becomes "abc" plus the default save extension.
            var fileName = objectId + _defaultFileExtensionProvider.DefaultSaveExtension;

            foreach (var potentialGroup in Groups)
            {
                var potentialPath = _fileUtility.CombinePath(potentialGroup.SourceDirPath, fileName, false);
                var existsDefault = _fileUtility.FileExists(potentialPath);
                
                // If this group could store user or downloaded palettes, check for an overriding file.
                if (potentialGroup.UsesOverridingPalettesDirPath)
                {
                    var potentialOverridePath = _fileUtility.CombinePath(potentialGroup.OverridingPalettesDirPath, fileName, false);
                    // An override is taken only when the default file also exists. An override
                    // file with no default file is skipped here and is found later through the
                    // downloaded group, whose source folder is this same overriding folder.
                    if (existsDefault && _fileUtility.FileExists(potentialOverridePath))
                    {
                        paletteGroup = potentialGroup;
                        filePath     = potentialOverridePath;
                        return;
                    }
                }
                
                // Otherwise use the default path if it exists.
                if (!existsDefault) continue;
                paletteGroup = potentialGroup;
                filePath     = potentialPath;
                return;
            }
        }

        #endregion // IPaletteGroupModel Members

        #region Private Helper Methods

        /// <summary>
        /// Rebuilds the color group lists for firing changed events.
        /// </summary>
        private void RepopulateGroups()
        {
            // Groups are cleared and refilled rather than replaced, so views holding these
            // PaletteGroup instances see the new contents. Returning here before generation also
            // skips the regenerated event.
            lock (_lockObject)
            {
                // Nothing to do until the groups have been generated.
                if (_groups == null) return;

                _masterStandardGroup.Palettes.Clear();
                _downloadedGroup.Groups.Clear();
                _dependentStandardGroup.Palettes.Clear();
                _bridgedGroup.Palettes.Clear();
                _userGroup.Palettes.Clear();

                // Until the initial load finishes, every group stays empty after the clear.
                if (_paletteListModel.AllInitialPalettesLoaded)
                {
                    // Master standards.
                    var orderedIds = _masterStandardGroup.OrderedObjectIds;
                    // Deleted palettes are excluded. Ties on the order-file index, including every
                    // unlisted palette at 1000, fall back to name order.
                    var masterStandards = _paletteListModel.Palettes.Where(palette => palette.PaletteType == _masterStandardGroup.PaletteType
                                                                                   && palette.CompanyName.NameIsZenvira()
                                                                                   && palette.IsMasterStandard
                                                                                   && palette.Status != PaletteStatus.Deleted)
                                                             .OrderBy(p => orderedIds.Contains(p.ObjectId) ? orderedIds.IndexOf(p.ObjectId) : ForcedHighSortIndex)
                                                             .ThenBy(p => p.NameWithBridgeToItem)
                                                             .ToList();
                    _masterStandardGroup.Palettes.AddRange(masterStandards);

                    // Dependent Standards
                    var dependentStandards = _paletteListModel.Palettes.Where(palette => palette.PaletteType == _dependentStandardGroup.PaletteType    
                                                                                      && palette.CompanyName.NameIsZenvira()
                                                                                      && palette.IsMasterStandard == false
                                                                                      && palette.Status != PaletteStatus.Deleted)
                                                             .OrderBy(p => p.NameWithBridgeToItem)
                                                             .ToList();
                    _dependentStandardGroup.Palettes.AddRange(dependentStandards);
                    // Added before the company subgroups, so dependent standards come first under
                    // the downloaded group.
                    if (_dependentStandardGroup.Palettes.Count > 0)
                    {
                        _downloadedGroup.Groups.Add(_dependentStandardGroup);
                    }

                    

                    // Downloaded palettes are a bit different, as they are not only filtered by origin and type, but also
                    // by company name. So first filter by origin and type, and then do sub-lists on company name.   
                    var allOriginTypePalettes = _paletteListModel.Palettes.Where(palette => palette.PaletteOrigin == _downloadedGroup.PaletteOrigin
                                                                                        && palette.PaletteType   == _downloadedGroup.PaletteType
                                                                                        && palette.CompanyName.NameIsZenvira() == false
                                                                                        && palette.Status != PaletteStatus.Deleted)
                                                             .OrderBy(p => p.NameWithBridgeToItem)
                                                             .ToList();
           
                    // Company names are sorted and de-duplicated. Each company gets a new subgroup
                    // on every rebuild, and its palettes keep the name order of
                    // allOriginTypePalettes.
                    var companyNameLists = allOriginTypePalettes.OrderBy(item => item.CompanyName).Select(item => item.CompanyName).Distinct().ToList();
                    foreach (var companyName in companyNameLists)
                    {
                        var group = new PaletteGroup
                        {
                            LocalizedName = companyName,
                            PaletteOrigin = _downloadedGroup.PaletteOrigin,
                            PaletteType   = _downloadedGroup.PaletteType,
                        };

                        var companyPalettes = allOriginTypePalettes.Where(palette => palette.CompanyName == companyName).ToList();
                        group.Palettes.AddRange(companyPalettes);

                        _downloadedGroup.Groups.Add(group);
                    }                    

                    // Bridged and user palettes fill their groups directly.
                    PopulatePaletteGroup(_bridgedGroup);
                    PopulatePaletteGroup(_userGroup);
                }
            }
            // Published after the lock is released, so handlers that read the groups do not run
            // while the lock is held.
            _eventAggregator.Publish(new PaletteGroupsRegeneratedEventPayload());
        }

        private void PopulatePaletteGroup(PaletteGroup paletteGroup)
        {
            // Only name ordering is applied here. Filtering is left to GetPalettesOfType.
            var palettes = _paletteListModel.GetPalettesOfType(paletteGroup.PaletteOrigin, paletteGroup.PaletteType);
            var orderedPalettes = palettes.OrderBy(x => x.NameWithBridgeToItem);
            paletteGroup.Palettes.AddRange(orderedPalettes);
        }

        #endregion // Private Helper Methods

        #region Next/Previous Methods

        /// <summary>
        /// Returns true if GetPaletteBefore or GetPaletteAfter should return a valid palette.
        /// </summary>
        public bool CanGoToNextOrPrevious
        {
            get
            {
                // The list is rebuilt on every call, so the result reflects the latest
                // repopulation.
                var flattenedList = GetFlattendedPaletteList();
                return flattenedList.Count > 1;
            }
        }

        /// <summary>
        /// Gets the palette that exists before the supplied palette.  Wraps around to the end
        /// of the list.
        /// </summary>
        /// <param name="palette">The reference palette.</param>
        /// <returns>The palette before, or null if there are fewer than two palettes.</returns>
        public IPalette GetPaletteBefore(IPalette palette)
        {
            return GetPaletteBeforeOrAfter(palette, true);
        }

        /// <summary>
        /// Gets the palette that exists after the supplied palette.  Wraps around to the beginning
        /// of the list.
        /// </summary>
        /// <param name="palette">The reference palette.</param>
        /// <returns>The palette after, or null if there are fewer than two palettes.</returns>
        public IPalette GetPaletteAfter(IPalette palette)
        {
            return GetPaletteBeforeOrAfter(palette, false);
        }

        private IPalette GetPaletteBeforeOrAfter(IPalette palette, bool isBefore)
        {
            // If there's only one palette, get out.
            var flattenedList = GetFlattendedPaletteList();
            if (flattenedList.Count < 2) return null;

            // Move to the specified index.
            var foundIndex = flattenedList.IndexOf(palette);
            foundIndex += isBefore ? -1 : 1;
            if (foundIndex < 0)
            {
                foundIndex = flattenedList.Count - 1;
            }
            else if (foundIndex >= flattenedList.Count)
            {
                foundIndex = 0;
            }
            
            var foundPalette = flattenedList[foundIndex];
            return foundPalette;
        }

        /// <summary>
        /// Returns our palette groups as an unorganized list.
        /// </summary>
        private List<IPalette> GetFlattendedPaletteList()
        {
            var list = new List<IPalette>();

            foreach (var paletteGroup in Groups)
            {
                // Groups that hold only subgroups contribute their subgroups' palettes. Only one
                // level of nesting is flattened.
                if (paletteGroup.ShouldGroupContainPalettes)
                {
                    list.AddRange(paletteGroup.Palettes);
                }
                else
                {
                    foreach (var subGroup in paletteGroup.Groups)
                    {
                        list.AddRange(subGroup.Palettes);    
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Forces a full regeneration if the palette was deleted.
        /// </summary>
        private void OnPaletteStatusChanged(PaletteStatusChangedEventPayload e)
        {
            var changedPalette = e.Palette;
            // Only a change to Deleted triggers a rebuild. Other status changes leave the groups
            // as they are.
            if (changedPalette.Status == PaletteStatus.Deleted)
            {
                RepopulateGroups();
            }
        }

        #endregion // Next/Previous Methods

        public string GetFolderPathForPaletteType(PaletteOrigins paletteOrigin, PaletteTypes paletteType)
        {
			// Temporary palettes belong to no group. They go to the cached updates folder under
			// the user app data root.
			if (paletteType == PaletteTypes.Temporary)
			{
				var appDataRootFolder = _appFileUtility.GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser);
				return _fileUtility.CombinePath(appDataRootFolder, _appFileUtility.CachedUpdatesFilePath);
			}

            foreach (var group in Groups)
            {
                if (group.PaletteOrigin == paletteOrigin && group.PaletteType == paletteType) return group.SourceDirPath;
            }
            // Thrown for any origin/type pair not held by a top-level group. The dependent group
            // is never matched because it is not in Groups.
            throw new ApplicationException(string.Format("Invalid palette origin {0} and type {1} specified for request.", paletteOrigin, paletteType));
        }
    }
}
