/*
 * Mirrors palettes to configured sync locations by exporting files, and deletes those files when a
 * palette is unsynced. Each file path is the location's directory, a backslash, the palette name
 * and the location's extension. Sync and Unsync take the locations from the options model. The
 * work then runs on a thread-pool thread, one location at a time, with exceptions swallowed so one
 * failing location does not stop the rest and no error reaches the caller.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Utility;
using WelroLio.UI.Dialogs;

namespace WelroLio.Core.Synchronization
{
    [InjectedSingleton]
    public class PaletteSyncher : IPaletteSyncher
    {
        private readonly IFileUtility _fileUtility;
        private readonly IOptionsModel _optionsModel;
        private readonly IPaletteExportViewModelFactory _paletteExportViewModelFactory;
        private IFileImporterExporter _importerExporter;
        
        public PaletteSyncher(IFileUtility fileUtility, IOptionsModel optionsModel, IPaletteExportViewModelFactory paletteExportViewModelFactory)
        {
            _fileUtility = fileUtility;
            _optionsModel = optionsModel;
            _paletteExportViewModelFactory = paletteExportViewModelFactory;
        }

        /// <summary>
        /// Resolved on first use inside the background export instead of being injected through the
        /// constructor.
        /// </summary>
        private IFileImporterExporter FileImporterExporter
        {
            get
            {
                if (_importerExporter == null)
                {
                    _importerExporter = InjectionContainerHolder.GetInstance<IFileImporterExporter>();
                }
                return _importerExporter;
            }
        }

        /// <summary>
        /// Leaves every dependency null; being protected, it is only reachable from subclasses.
        /// </summary>
        protected PaletteSyncher()
        {
        }

        private static string GetExportFileName(string paletteName, SyncLocation location)
        {
            // A directory C:\Sync, palette "Blues" and extension ".txt" give C:\Sync\Blues.txt. No
            // dot is inserted, so the extension must carry its own.
            return location.Directory + @"\" + paletteName + location.Extension;
        }

        public void Sync(Palette palette)
        {
            // The one-argument Sync always forces an overwrite of existing files.
            Sync(palette, true);
        }

        public void Sync(Palette palette, bool forceSync)
        {
            var locations = _optionsModel.SyncLocations;
            SyncToLocations(palette, forceSync, locations);
        }

        public void SyncToLocations(Palette palette, bool forceSync, System.Collections.Generic.IList<SyncLocation> syncLocations)
        {
            // With no locations, nothing is queued.
            if (syncLocations.Count == 0)
            {
                return;
            }
            // The method returns before any file is written. The palette and list are read later
            // on the worker thread, so changes made in the meantime affect what is exported.
            System.Threading.ThreadPool.QueueUserWorkItem((a) =>
            {
                foreach (var location in syncLocations)
                {
                    try
                    {
                        var filename = GetExportFileName(palette.Name, location);
                        // When forceSync is false, an existing file is left as it is and only
                        // missing exports are created.
                        if (forceSync || !_fileUtility.FileExists(filename))
                        {
                            var exportViewModel = _paletteExportViewModelFactory.Create(palette, location.FileType);
                            // When FileOption is null, null is passed as the unique id.
                            FileImporterExporter.ExportPaletteFile(palette, filename, exportViewModel.ExportSettings,
                                                                   location.FileOption?.UniqueId);
                        }
                    }
                    catch
                    {
                    }
                }
            });
        }

        public void Unsync(string paletteName)
        {
            var locations = _optionsModel.SyncLocations;
            UnsyncFromLocations(paletteName, locations);
        }

        public void UnsyncFromLocations(string paletteName, System.Collections.Generic.IList<SyncLocation> syncLocations)
        {
            if (syncLocations.Count == 0)
            {
                return;
            }
            System.Threading.ThreadPool.QueueUserWorkItem((a) =>
            {
                foreach (var location in syncLocations)
                {
                    string filename = GetExportFileName(paletteName, location);
                    if (_fileUtility.FileExists(filename))
                    {
                        try
                        {
                            // A failed delete is ignored and the loop moves on to the next
                            // location.
                            _fileUtility.DeleteFile(filename);
                        }
                        catch
                        {
                        }
                    }
                }
            });
        }
    }
}
