/*
 * Routes palette file import and export through plugins loaded once at construction, picking a
 * plugin by file extension and, where given, an export option ID. Export writes to a temp file
 * when the target already exists and then replaces the target with it. Import tries each plugin
 * for the extension in turn until one returns palettes, then sets their load statuses, loads their
 * images and resolves bridge items, dropping palettes whose images fail to load. ImportFile wraps
 * import for library items and sends image files down a separate path. LoadColorData and
 * LoadColorFileData read the file again later through the palette's LocalDataFilePath, which
 * ImportPaletteFile sets and ImportFile clears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.Bridging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ImportExport
{
    [InjectedSingleton]
    public class FileImporterExporter : IFileImporterExporter
    {
        /// <summary>
        /// The UniqueId of the plugin option that runs a second pass over color file data in
        /// LoadColorFileData; FindOnlyPluginByUniqueId matches it exactly and case-sensitively.
        /// </summary>
        private const string Cxf3PluginUniqueId = "CxF3";
        private readonly IFileUtility _fileUtility;
        private readonly IPaletteImageLoader _paletteImageLoader;
        private readonly IBridgeToItemResolver _bridgeToItemResolver;
        private readonly ILogger _logger;
        /// <summary>
        /// Filled once in the constructor and never changed afterwards; its order decides which
        /// plugin FindFirstPlugin returns and which plugin ImportPaletteFile tries first.
        /// </summary>
        private readonly IList<IPaletteFileImportExportPlugin> _paletteFilePlugins;

        public FileImporterExporter(IPluginLoader pluginLoader, IFileUtility fileUtility, 
            IPaletteImageLoader paletteImageLoader, IBridgeToItemResolver bridgeToItemResolver, ILogger logger)
        {
            _fileUtility = fileUtility;
            _paletteImageLoader = paletteImageLoader;
            _bridgeToItemResolver = bridgeToItemResolver;
            _logger = logger;
            _paletteFilePlugins = pluginLoader.LoadPluginInstances<IPaletteFileImportExportPlugin>();
        }

        /// <summary>
        /// Single-path form of ExportPaletteFiles, with the same plugin choice and the same result.
        /// </summary>
        public bool ExportPaletteFile(IPalette palette, string filePath, IPaletteExportSettings exportSettings, string fileExportOptionId = null)
        {
            return ExportPaletteFiles(palette, new List<string> { filePath }, exportSettings, fileExportOptionId);
        }

        public bool ExportPaletteFiles(IPalette palette, IList<string> filePaths, IPaletteExportSettings exportSettings, string fileExportOptionId = null)
        {
            // Use the extension of the first file path to load the plugin - since all file paths are the same extension,
            //  they should all share the same plugin.
            // Only load the plugin we need to export the file.
            var fileExtension = _fileUtility.GetExtension(filePaths[0]);
            // Without an option ID the extension must map to exactly one plugin, or this throws;
            // with an ID, the first plugin whose option matches both the extension and the ID is
            // used. An empty filePaths list has already thrown on filePaths[0].
            IPaletteFileImportExportPlugin plugin = (fileExportOptionId == null)
                ? FindOnlyPluginByExtension(fileExtension)
                : FindFirstPlugin(fileExtension, fileExportOptionId);
            

            foreach (string filePath in filePaths) {
                // The condition depends only on the palette, so it throws before the first write
                // or not at all.
                if (palette.PaletteOrigin == PaletteOrigins.Downloaded && palette.Colors.IsNullOrEmpty()) {
                    throw new ApplicationException(string.Format("Should not save a downloaded file with no colors ({0})", palette));
                }

                // There is an issue with InDesign where if a plugin overwrites an existing CGATS (.txt) file, InDesign errors out when importing.
                //  To work around this, we write to a tmp file first, then copy over the "real" one.

                var fileExists = _fileUtility.FileExists(filePath);
                // For example, exporting to an existing file writes to a temp path similar to it,
                // and ReplaceFile then puts that over the original; a new path is written
                // directly.
                var writeFilePath = fileExists ? _fileUtility.GetTempFilePathSimilarTo(filePath) : filePath;
                // A plugin that reports success but leaves no file still counts as failure.
                // Returning here ends the loop, so paths already written stay written and later
                // paths are skipped.
                if (!plugin.ExportPaletteFile(palette, writeFilePath, exportSettings) || ! _fileUtility.FileExists(writeFilePath)) {
                    return false;
                }
                if (fileExists) {
                    _fileUtility.ReplaceFile(writeFilePath, filePath);
                }
            }
            return true;
        }

        /// <summary>
        /// Only the first plugin that supports the extension is consulted, and the color spaces of
        /// all its options are merged, including options for other extensions. For example, options
        /// with [RGB, CMYK] and [CMYK, Lab] give [RGB, CMYK, Lab], because Distinct keeps first
        /// occurrences in order. Gives null when no plugin matches.
        /// </summary>
        public IList<ColorSpaces> GetSupportedColorSpaces(string extension)
        {
            var fileOptions = _paletteFilePlugins
                .Where(plugin => plugin.SupportedFileOptions.Any(x => x.Extension == extension))
                .Select(plugin => plugin.SupportedFileOptions).ToList();

            if (fileOptions.Count > 0) {
                IList<FileImportExportOption> options = fileOptions[0];
                List<ColorSpaces> list = new List<ColorSpaces>();
                foreach (var data in options) {
                    list.AddRange(data.SupportedColorSpaces);
                }
                return list.Distinct().ToList();
            } else {
                return null;
            }
        }

        public IList<FileImportExportOption> ImportFileOptions 
        {
            get { return GetListWhere(x => x.IsAvailableForImport); }
        }

        /// <summary>
        /// Flattens the options of every plugin, keeps those the predicate accepts and sorts them
        /// by ShortDescription. A new list is built on each read of ImportFileOptions or
        /// ExportFileOptions.
        /// </summary>
        private IList<FileImportExportOption> GetListWhere(Func<FileImportExportOption, bool> optionMatches)
        {
            return _paletteFilePlugins
                .SelectMany(plugin => plugin.SupportedFileOptions, (plugin, fileOption) => new
                {
                    plugin,
                    fileOption
                })
                .Where(a => optionMatches(a.fileOption))
                .OrderBy(a => a.fileOption.ShortDescription)
                .Select(a => a.fileOption)
                .ToList();
        }

        public FileImportExportOption FindImportFileOptionById(string uniqueId)
        {
            return FindByUniqueId(ImportFileOptions, uniqueId);
        }

        /// <summary>
        /// First throws InvalidOperationException when no option matches. The match ignores case,
        /// unlike the ordinal ID comparisons in FindOnlyPluginByUniqueId and FindFirstPlugin.
        /// </summary>
        private static FileImportExportOption FindByUniqueId(IEnumerable<FileImportExportOption> fileOptions, string uniqueId)
        {
            return fileOptions.First(x => x.UniqueId.Equals(uniqueId, StringComparison.InvariantCultureIgnoreCase));
        }

        public IList<FileImportExportOption> ExportFileOptions
        {
            get { return GetListWhere(x => x.IsAvailableForExport); } 
        }

        public FileImportExportOption FindExportFileOptionById(string uniqueId)
        {
            return FindByUniqueId(ExportFileOptions, uniqueId);
        }

        /// <summary>
        /// Searches every option, whether available for import or export, in plugin load order with
        /// no sorting; the match is exact and case-sensitive, and First throws if nothing matches.
        /// </summary>
        public FileImportExportOption FindOptionByShortDescription(string shortDescription)
        {
            var fileExportOption = _paletteFilePlugins
                .SelectMany(plugin => plugin.SupportedFileOptions, (plugin, fileOption) => new
                {
                    plugin,
                    fileOption
                })
                .Where(a => a.fileOption.ShortDescription == shortDescription)
                .Select(a => a.fileOption)
                .First();
            
            return fileExportOption;
        }

        /// <summary>
        /// Asks each loaded plugin in turn to clean up; an exception from one plugin stops the
        /// rest.
        /// </summary>
        public void CleanUpWorkingFilesForPlugins()
        {
            foreach (IPaletteFileImportExportPlugin plugin in _paletteFilePlugins)
            {
                plugin.CleanUpWorkingFiles();
            }

        }

        /// <summary>
        /// Ambiguity is an error here, not a first-match pick. Two plugins that claim the same
        /// extension make every extension-only lookup throw: export without an option ID,
        /// LoadColorData and LoadColorFileData.
        /// </summary>
        private IPaletteFileImportExportPlugin FindOnlyPluginByExtension(string fileExtension)
        {

            var matchingPlugins = _paletteFilePlugins
                .Where(plugin => plugin.SupportedFileOptions.Any(x => x.Extension == fileExtension)).ToList();
            switch (matchingPlugins.Count) {
                case 0: throw new ApplicationException(string.Format("Unable to find an export plugin for file extension [{0}].", fileExtension));
                case 1: return matchingPlugins[0];
                default: throw new ApplicationException(string.Format("Unable to determine the right export plugin for file extension [{0}]. Please use the ExportPaletteFile overload that specifies the export option ID.", fileExtension));
            }
        }

        /// <summary>
        /// Counts plugins, not options, so one plugin that lists the ID twice still resolves.
        /// </summary>
        private IPaletteFileImportExportPlugin FindOnlyPluginByUniqueId(string uniqueId)
        {

            var matchingPlugins = _paletteFilePlugins
                .Where(plugin => plugin.SupportedFileOptions.Any(x => x.UniqueId == uniqueId)).ToList();
            switch (matchingPlugins.Count)
            {
                case 0: throw new ApplicationException(string.Format("Unable to find an export plugin for unique ID [{0}].", uniqueId));
                case 1: return matchingPlugins[0];
                default: throw new ApplicationException(string.Format("Found more than one plugin with ID [{0}], should be unique.", uniqueId));
            }
        }


        /// <summary>
        /// Returns the first plugin in load order that has an option matching both the extension
        /// and the ID, so duplicate claims are allowed.
        /// </summary>
        private IPaletteFileImportExportPlugin FindFirstPlugin(string fileExtension, string fileExportOptionId)
        {
            foreach (var plugin in _paletteFilePlugins) {
                var supportedOptions = plugin.SupportedFileOptions;
                var fileData = supportedOptions.FirstOrDefault(x => x.Extension == fileExtension && x.UniqueId == fileExportOptionId);
                if (fileData != null) {
                    return plugin;
                }
            }
            throw new ApplicationException(string.Format("Unable to find an export plugin for file extension [{0}] and unique ID [{1}].", fileExtension, fileExportOptionId));
        }

        /// <summary>
        /// Plugins are tried in load order, and both an exception and a null result move on to the
        /// next plugin. The first non-null list is returned even if all its palettes were removed,
        /// so an empty list still means a plugin read the file.
        /// </summary>
        public IList<IPalette> ImportPaletteFile(string filePath, PaletteOrigins defaultPaletteOrigin, PaletteTypes defaultPaletteType, ColorLoadMode colorLoadMode = ColorLoadMode.SolidsAndTints)
        {
            var extension = _fileUtility.GetExtension(filePath);
            var plugins = FindPlugins(extension);
            if (plugins == null) 
                return null;
            // With no matching plugin this loop does nothing, and the method logs an error and
            // returns null.
            foreach (var plugin in plugins) {
                try {
                    var palettes = plugin.ImportPaletteFile(filePath, defaultPaletteOrigin, defaultPaletteType, colorLoadMode);
                    if (palettes == null)
                        continue;
                    // Walks backwards so that RemoveAt(i) does not shift entries still to be
                    // visited; for example, removing index 2 of 4 leaves indexes 0 and 1 where
                    // they were.
                    for (int i = palettes.Count - 1; i >= 0; i--) {
                        var palette = palettes[i];
                        palette.LocalDataFilePath = filePath;
                        // A plugin that cannot load colors separately gets colors and file data
                        // marked complete, since LoadColorData throws for such plugins.
                        if (!plugin.SupportsLoadingColorData) {
                            palette.ColorsLoadedStatus = ColorLoadOperationStatuses.CompletedSolidsAndTints;
                            palette.ColorFileDataLoadStatus = OperationStatuses.Completed;
                        } else {
                            // For a plugin that loads colors separately, the status records how
                            // much this import has already loaded, according to colorLoadMode.
                            switch (colorLoadMode) {
                                case ColorLoadMode.NoColors:
                                    palette.ColorsLoadedStatus = ColorLoadOperationStatuses.NotStarted;
                                    break;
                                case ColorLoadMode.SolidsOnly:
                                    palette.ColorsLoadedStatus = ColorLoadOperationStatuses.CompletedSolidsOnly;
                                    break;
                                case ColorLoadMode.SolidsAndTints:
                                    palette.ColorsLoadedStatus = ColorLoadOperationStatuses.CompletedSolidsAndTints;
                                    break;
                                default:
                                    // This is thrown inside the try, so an unknown mode is logged
                                    // and the next plugin is tried; the exception never reaches
                                    // the caller.
                                    throw new ArgumentOutOfRangeException("colorLoadMode");
                            }
                        }
                        // A palette whose images fail to load is dropped from the list, and bridge
                        // resolution runs only for the palettes that are kept.
                        if (!_paletteImageLoader.LoadImages(palette)) {
                            palettes.RemoveAt(i);
                        } else {
                            _bridgeToItemResolver.ResolveBridgeToItem(palette);
                        }
                    }
                    return palettes;
                } catch (Exception exception) {
                    _logger.DebugFormat("Unable to process file [{0}] using import plugin [{1}]:{2}{3}.", filePath, plugin, Environment.NewLine, exception);
                    // continue looking for the right plugin
                }
            }
            _logger.ErrorFormat("File [{0}] could not be processed by any known import plugin.", filePath);
            return null;
        }

        /// <summary>
        /// Imports a file as library items: a file no plugin takes is marked unsupported and gives
        /// null; a file that none of its plugins can read throws.
        /// </summary>
        public IList<PaletteItem> ImportFile(FileImportInfo info, PaletteTypes paletteType)
        {
            if (paletteType == PaletteTypes.Image)
            {
                return ImportImageFile(info);
            }
            // The check runs before importing so that an unknown extension is reported on info
            // instead of as an exception. After it passes, a null result from ImportPaletteFile
            // means every matching plugin failed.
            if (!FindPlugins(_fileUtility.GetExtension(info.FilePath)).Any())
            {
                info.IsSupportedType = false;
                return null;
            }
            // Only System becomes SystemProvided; every other palette type becomes UserCreated.
            var origin = paletteType == PaletteTypes.System ? PaletteOrigins.SystemProvided : PaletteOrigins.UserCreated;
            var palettes = ImportPaletteFile(info.FilePath, origin, paletteType);
            if (palettes == null)
            {
                throw new ApplicationException(string.Format("File [{0}] could not be processed by any known import plugin.", info.FilePath));
            }
            // An imported palette is a new library palette, saved in the library's own format;
            // a library load sets the path again (PaletteStorageModel.LoadPalettes).
            foreach (var palette in palettes)
                palette.LocalDataFilePath = null;
            // The cast expects each plugin to return Palette instances; any other IPalette type
            // throws InvalidCastException.
            return palettes.Select(palette => new PaletteItem((Palette)palette)).ToList();
        }

        /// <summary>
        /// An image file becomes an image item holding the palette of the colours taken from the
        /// image; a file that is no image is marked unsupported.
        /// </summary>
        private static IList<PaletteItem> ImportImageFile(FileImportInfo info)
        {
            // Resolved from the container on every call instead of from an injected field.
            var imageFileImporter = InjectionContainerHolder.GetInstance<IImageFileImporter>();
            byte[] fileData;
            System.Windows.Media.Imaging.BitmapImage image;
            imageFileImporter.ReadImageDataFromFile(info.FilePath, out fileData, out image);
            // A null image means the file could not be read as an image, so it is reported as
            // unsupported instead of thrown.
            if (image == null)
            {
                info.IsSupportedType = false;
                return null;
            }
            var palette = (Palette)imageFileImporter.ImportPaletteFromImage(info.FilePath, fileData, image, null, null);
            if (palette == null)
            {
                throw new ApplicationException(string.Format("No palette could be made from the image in file [{0}].", info.FilePath));
            }
            // Unlike the plugin path in ImportFile, this keeps the source path, recording it in
            // ImagePath.
            return new List<PaletteItem> { new ImagePaletteItem(palette, image) { ImagePath = info.FilePath } };
        }

        /// <summary>
        /// Collects every plugin with at least one option for the extension, in load order, using
        /// an exact case-sensitive comparison. Returns an empty list, never null, when nothing
        /// matches.
        /// </summary>
        private IEnumerable<IPaletteFileImportExportPlugin> FindPlugins(string fileExtension)
        {
            var plugins = new List<IPaletteFileImportExportPlugin>();
            FileImportExportOption fileData;
            foreach (var plugin in _paletteFilePlugins) {
                var supportedOptions = plugin.SupportedFileOptions;
                fileData = supportedOptions.FirstOrDefault(x => x.Extension == fileExtension);
                if (fileData != null) {
                    plugins.Add(plugin);
                }
            }
            if (plugins.Count == 0) {
                _logger.DebugFormat("Unable to find import plugins for file extension [{0}].", fileExtension);
            }
            return plugins;
        }

        /// <summary>
        /// A null path is logged and gives false, whereas LoadColorFileData throws for the same
        /// case.
        /// </summary>
        public bool LoadColorData(IPalette palette, bool shouldLoadTintColors)
        {
            var localDataFilePath = palette.LocalDataFilePath;
            if (localDataFilePath == null) {
                _logger.ErrorFormat("Unable to load color data for palette [{0}] because it does not have a local file path", palette);
                return false;
            }
            var fileExtension = _fileUtility.GetExtension(localDataFilePath);
            // Throws when the extension maps to no plugin or to several. This throw and the one
            // below happen outside the try, so they reach the caller.
            var plugin = FindOnlyPluginByExtension(fileExtension);
            if (!plugin.SupportsLoadingColorData) {
                throw new ApplicationException(string.Format("The plugin for loading palette [{0}] from [{1}] does not allow loading colors separately.", palette, localDataFilePath));
            }
            
            try {
                _logger.DebugFormat("Loading colors for palette [{0}] using file plugin [{1}]", palette, plugin);
                // A false return leaves ColorsLoadedStatus unchanged and skips the bridge update.
                if (!plugin.LoadColorData(palette, shouldLoadTintColors)) {
                    return false;
                }

                palette.ColorsLoadedStatus = shouldLoadTintColors ? ColorLoadOperationStatuses.CompletedSolidsAndTints : ColorLoadOperationStatuses.CompletedSolidsOnly;
            }
            catch (Exception ex) {
                _logger.ErrorFormat("Error loading palette [{0}] color data ([{1}] is most likely a corrupt file):{2}{3}",
                                    palette, localDataFilePath, Environment.NewLine, ex);
                return false;
            }

            _logger.DebugFormat("Done loading colors for palette [{0}], setting bridge item reference", palette);
            // Update the default bridge to item reference if necessary.
            _bridgeToItemResolver.UpdateDefaultColorBridgeInfo(palette);
            
            // Some palettes CxF3s have the tint colors as color specs after the color values
            // have been loaded.
            if (palette.ColorFileDataFormat != PaletteBinaryDataFormats.ColorSpecs) {
                // Every format except ColorSpecs finishes here. ColorSpecs palettes go on to load
                // file data, and that result becomes this method's result.
                return true;
            }

            var cxfStringLoaded = LoadColorFileData(palette);
            return cxfStringLoaded;
        }

        /// <summary>
        /// Loads file data with the plugin for the file's own extension. For the formats listed
        /// below, it then runs a second pass with the plugin that owns the Cxf3PluginUniqueId
        /// option.
        /// </summary>
        public bool LoadColorFileData(IPalette palette)
        {
            var localDataFilePath = palette.LocalDataFilePath;
            if (string.IsNullOrEmpty(localDataFilePath)) {
                throw new ApplicationException(string.Format("Cannot load color file data for palette [{0}] because its local data path is not set.", palette));
            }

            var fileExtension = _fileUtility.GetExtension(localDataFilePath);
            var plugin = FindOnlyPluginByExtension(fileExtension);
            if (!plugin.SupportsLoadingColorFileData) {
                throw new ApplicationException(string.Format("The plugin for loading palette [{0}] from [{1}] does not allow loading color file data separately.", palette, localDataFilePath));
            }

            _logger.DebugFormat("Loading color file data for palette [{0}] using file plugin [{1}]", palette, plugin);
            // Set before the plugin call; a false result or an exception from that call leaves it
            // at Started.
            palette.ColorFileDataLoadStatus = OperationStatuses.Started;
            var wasSuccessful = plugin.LoadColorFileData(palette);
            if (!wasSuccessful) {
                _logger.ErrorFormat("Unable to load color file data from palette [{0}]", palette.Name);
                return false;
            }
            
            var fileDataFormat = palette.ColorFileDataFormat;
            IPaletteFileImportExportPlugin processOutputPathFilePlugin = null;
            // The format is read after the first pass, so the result of that pass decides whether
            // a second pass runs; other formats leave the second plugin null.
            switch (fileDataFormat) {
                case PaletteBinaryDataFormats.Cxf3:
                case PaletteBinaryDataFormats.Cxf3Compressed:
                case PaletteBinaryDataFormats.ColorSpecs:
                    // Throws if no plugin, or more than one plugin, lists this ID.
                    processOutputPathFilePlugin = FindOnlyPluginByUniqueId(Cxf3PluginUniqueId);
                    break;
            }

            if (processOutputPathFilePlugin != null) {
                _logger.DebugFormat("Processing color file data for palette using file plugin [{0}]", processOutputPathFilePlugin);
                try {
                    // Only an exception from this pass makes the method return false.
                    processOutputPathFilePlugin.LoadColorFileData(palette);
                } catch (Exception ex) {
                    _logger.ErrorFormat("Error loading color file data:{0}{1}", Environment.NewLine, ex);
                    return false;
                }
            }

            // Reached only when the first pass succeeded and any second pass did not throw.
            palette.ColorFileDataLoadStatus = OperationStatuses.Completed;
            _logger.DebugFormat("Done loading color file data for palette [{0}]", palette);
            return true;
        }
    }
}
