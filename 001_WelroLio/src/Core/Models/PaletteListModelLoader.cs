/*
 * Loads palette files from disk into the palette list, either on the calling thread or through the
 * delegate helper. First comes the palette last selected in options, together with any palette the
 * expiration model links to it by id; that first palette is announced as the default. Then the
 * downloaded, master standard, bridged and user groups are read, in that order. When a file's id
 * is already in the list, the higher version, or the one that has colors, is kept, and the other
 * is removed along with its file. If no default has emerged by the end, the first palette in the
 * list becomes the default, and an all-loaded event ends the run.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Utility;
using WelroLio.Core.Events;

namespace WelroLio.Core.Models
{
    [InjectedSingleton]
    public class PaletteListModelLoader : IPaletteListModelLoader
    {
        #region Fields and Constructors

        private readonly IPaletteGroupModel               _paletteGroupModel;
        private readonly IFileUtility                     _fileUtility;
        private readonly IPaletteListModel                _paletteListModel;
        private readonly IDelegateHelper                  _delegateHelper;
        private readonly IFileImporterExporter            _fileImporterExporter;
        private readonly ILogWrapper                      _logger;
        private readonly IEventAggregatorWrapper          _eventAggregator;
        private readonly IOptionsModel                    _optionsModel;
        private readonly IPaletteExpirationModel          _paletteExpirationModel;

        private IPalette                                  _defaultLoadedPalette;

        public PaletteListModelLoader(
            IPaletteListModel paletteListModel,
            IDelegateHelper delegateHelper,
            IFileImporterExporter fileImporterExporter,
            ILogWrapper logger,
            IPaletteExpirationModel paletteExpirationModel,
            IEventAggregatorWrapper eventAggregator,
            IOptionsModel optionsModel,
            IPaletteGroupModel paletteGroupModel,
            IFileUtility fileUtility
        )
        {
            _paletteListModel           = paletteListModel;
            _delegateHelper             = delegateHelper;
            _fileImporterExporter       = fileImporterExporter;
            _logger                     = logger;
            _eventAggregator            = eventAggregator;
            _optionsModel               = optionsModel;
            _paletteExpirationModel     = paletteExpirationModel;
            _paletteGroupModel          = paletteGroupModel;
            _fileUtility                = fileUtility;
        }

        #endregion

        #region Methods

        public void LoadPalettes()
        {
            // The flag is set only after every group has loaded, so a call made after a completed
            // run returns at once.
            if (_paletteListModel.AllInitialPalettesLoaded)
                return;

            // Cleared so that the default for this run is decided only by the loads in this run.
            _defaultLoadedPalette           = null; 

            _logger.DebugStartFormat( "Loading all palettes");

            // Runs before the groups. When it succeeds, the master standard group does not pick a
            // default, and group files with the same id are compared against this palette.
            LoadDefaultPalette();

            LoadGroupedPalettes();

            _logger.DebugEndFormat("Loading all palettes done");

            _paletteListModel.AllInitialPalettesLoaded = true;
            // Published after the loaded flag is set, at the very end of the run.
            _eventAggregator.Publish<AllPalettesLoadedEventPayload>();
        }

        public void BeginLoadPalettes()
        {
            // Runs LoadPalettes through the delegate helper's BeginInvoke. The end of that run is
            // marked by AllPalettesLoadedEventPayload.
            _delegateHelper.BeginInvoke(LoadPalettes);
        }

        private void LoadDefaultPalette()
        {
            string path      = _optionsModel.LastSelectedPaletteDataPath;
            
            // With no remembered path, or with the file gone, options supply no default and the
            // grouped load chooses one.
            if ( string.IsNullOrEmpty(path) || !_fileUtility.FileExists(path))
                return;

            // The group is found from the start of the path, and it supplies the origin and type
            // used to import the file. A path outside every known group gives no default.
            var  group       = _paletteGroupModel.GetGroupByStartOfPath(path);
            if (group == null)
                return;
            
            var paletteOrg   = group.PaletteOrigin;
            var paletteType  = group.PaletteType;

            var palette      = ImportPalette(paletteOrg, paletteType, path);
            if (palette == null)
                return;

            _paletteListModel.AddPalette(palette);

            // If the expiration model links the palette to a context palette id, that id is mapped
            // back to a group and a file path. The `group` and `path` variables are reused for
            // this. That palette is also imported and added, so both are in the list before the
            // default is announced.
            var id           = _paletteExpirationModel.GetContextPaletteId(palette);
            if (id != null)
            {
                _paletteGroupModel.GetPalettePathFromObjectId(id, out group, out path);
                if (group != null)
                {
                    paletteOrg   = group.PaletteOrigin;
                    paletteType  = group.PaletteType;

                    var idPalette      = ImportPalette(paletteOrg, paletteType, path);
                    if (idPalette != null)
                    {
                        _paletteListModel.AddPalette(idPalette);
                    }
                }
            }

            // Set only after the palette is in the list. The default event names the remembered
            // palette, not the linked one.
            _defaultLoadedPalette = palette;

            _eventAggregator.Publish(new DefaultPaletteAddedToListEventPayload(palette));

        }

        private void LoadGroupedPalettes()
        {
            // Group order matters. Only the master standard group may pick a default. A palette
            // already in the list keeps its place unless a later file with the same id has a
            // higher version, or has colors where the loaded one has none.
            LoadPalettesForGroup(_paletteGroupModel.DownloadedGroup);
            LoadPalettesForGroup(_paletteGroupModel.MasterStandardGroup, true);
            LoadPalettesForGroup(_paletteGroupModel.BridgedGroup);
            LoadPalettesForGroup(_paletteGroupModel.UserGroup);

            // Fallback for when neither options nor the master standard group produced a default.
            // If the list is empty, no default event is published.
            if (_defaultLoadedPalette == null && _paletteListModel.HasPalettes)
            {
                var defaultPalette     = _paletteListModel.Palettes.First();
                _defaultLoadedPalette  = defaultPalette;
                _eventAggregator.Publish(new DefaultPaletteAddedToListEventPayload(defaultPalette));
            }
        }

        private void LoadPalettesForGroup(PaletteGroup paletteGroup, bool checkForDefaultPalette = false)
        {
            var palettesFromFiles          = new List<IPalette>();

            // Only files with the .plist extension in the group's source directory are read.
            var lpSessionPaletteFilePaths  = _fileUtility.GetFullPathsOfFilesInDir(paletteGroup.SourceDirPath, false, new[] { ".plist" });
            if (paletteGroup.HasOrderedObjectIds)
            {
                // Sorts files by where their name without extension appears in the group's id
                // order, and unlisted names go last. OrderBy is stable, so unlisted files keep
                // their listed order among themselves. Example: order ["B","A"] and files A, C, B
                // give B, A, C.
                var comparer = new SubstringPathComparer(paletteGroup.OrderedObjectIds);
                lpSessionPaletteFilePaths   = lpSessionPaletteFilePaths.OrderBy(x => _fileUtility.GetFileNameWithoutExtension(x), comparer).ToList();
            }

            foreach (string filePath in lpSessionPaletteFilePaths)
            {
                var palette1 = ImportPalette(paletteGroup.PaletteOrigin, paletteGroup.PaletteType, filePath);
                // The id is the upper-cased file name without its extension, so "abc.plist" gives
                // "ABC". The lookup passes NotSet for both origin and type.
                var id       = _fileUtility.GetFileNameWithoutExtension(filePath).ToUpperInvariant();

                var palette2 = _paletteListModel.GetPaletteWithId(id, PaletteOrigins.NotSet, PaletteTypes.NotSet);
                if (palette2 != null)
                {
                    // The file wins when its version is higher, or when the loaded palette has no
                    // colors and the file has some; for example, loaded version 2 against file
                    // version 3. The old data file is then deleted. If the old palette was the
                    // default, the default is cleared so this group can choose again. Otherwise
                    // the loaded palette is kept, and that includes the case where the file failed
                    // to import.
                    if (palette1 != null && (palette2.VersionNumber < palette1.VersionNumber || (palette2.ColorCount == 0 && palette1.ColorCount>0)))
                    {
                        // Load the new file version instead
                        _fileUtility.DeleteFile(palette2.LocalDataFilePath, false);
                        if (_defaultLoadedPalette == palette2)
                            _defaultLoadedPalette  = null;
                        _paletteListModel.RemovePalette(palette2);
                    }
                    else
                    {
                        // Pointing palette1 at the palette already loaded keeps it from being
                        // added twice below, while still letting it become the default.
                        palette1 = palette2;
                    }
                }

                // Only newly imported palettes are collected, and they are added in one batch,
                // sorted by name, after the loop.
                if (palette1 != null && palette1 != palette2)
                {
                    palettesFromFiles.Add(palette1);
                }

                if (palette1 != null)
                {
                    // Pick the first palette loaded as the default
                    if (checkForDefaultPalette && _defaultLoadedPalette == null)
                    {
                        _defaultLoadedPalette = palette1;
                        _eventAggregator.Publish(new DefaultPaletteAddedToListEventPayload(palette1));
                    }
                }

            }

            // Palettes are ordered by name
            _paletteListModel.AddPalettes(palettesFromFiles.OrderBy(x => x.NameWithBridgeToItem).ToList());
        }

        private IPalette ImportPalette(PaletteOrigins paletteOrigin, PaletteTypes paletteType, string filePath)
        {
            // Imports with ColorLoadMode.NoColors and uses only the first palette in the result. A
            // null or empty result is logged and returned as null, and every caller then skips
            // that file.
            var results = _fileImporterExporter.ImportPaletteFile(filePath, paletteOrigin, paletteType, ColorLoadMode.NoColors);

            if (results == null || results.Count == 0)
            {
                _logger.ErrorFormat("Unable to load palettes from [{0}], file may not exist, be corrupt or locked.", filePath);        
                return null;
            }
            return results[0];
        }


        /// <summary>
        /// Ranks file names by their index in the ordered id list, matched exactly. Any name
        /// missing from the list gets 1000, so it sorts after the listed ones while the list has
        /// fewer than 1000 entries. Example: with list ["X","Y"], "Y" ranks 1 and "Z" ranks 1000.
        /// </summary>
        class SubstringPathComparer : IComparer<string>
        {
            private readonly IList<string> _orderedSubstrings;

            public SubstringPathComparer(IList<string> orderedSubstrings)
            {
                _orderedSubstrings = orderedSubstrings;
            }

            public int Compare(string objectId1, string objectId2)
            {
                var index1 = _orderedSubstrings.IndexOf(objectId1);
                var index2 = _orderedSubstrings.IndexOf(objectId2);

                if (index1 == -1)
                    index1 = 1000;  // out of range sort at bottom
                if (index2 == -1)
                    index2 = 1000;  // out of range sort at bottom

                return index1.CompareTo(index2);
            }
        }

        #endregion
    }
}
