/*
 * Writes palettes to disk through the file importer/exporter. The public SavePalette publishes a
 * saving status and makes sure colours and colour data are loaded while holding the palette's
 * lock. It then picks either the palette or a clone to write, and chooses the default extension
 * for a new palette or the existing file's extension otherwise. After exporting, it copies the
 * resulting path back onto the original and publishes completion. MovePaletteFile relocates an
 * existing file into the folder for the palette's current origin and type, keeping its file name.
 */
using System;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Events;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ColorObjectSupport
{
    [InjectedSingleton]
    public class PaletteSaver : IPaletteSaver
    {
        private readonly IFileUtility _fileUtility;
        private readonly IFileImporterExporter _fileImporterExporter;
        private readonly IEventAggregatorWrapper _eventAggregator;
        private readonly IDefaultFileExtensionProvider _defaultFileExtensionProvider;
        private readonly ILogWrapper _logger;
        private readonly IPaletteGroupModel _paletteGroupModel;
        private readonly IPaletteColorDataLoader _paletteColorDataLoader;

        public PaletteSaver(IFileUtility fileUtility, IFileImporterExporter fileImporterExporter, IEventAggregatorWrapper eventAggregator, IDefaultFileExtensionProvider defaultFileExtensionProvider,
            ILogWrapper logger, IPaletteGroupModel paletteGroupModel, IPaletteColorDataLoader paletteColorDataLoader)
        {
            _fileUtility = fileUtility;
            _fileImporterExporter = fileImporterExporter;
            _eventAggregator = eventAggregator;
            _defaultFileExtensionProvider = defaultFileExtensionProvider;
            _logger = logger;
            _paletteGroupModel = paletteGroupModel;
            _paletteColorDataLoader = paletteColorDataLoader;
        }

        public void SavePalette(IPalette palette, IPalette eventSourcePalette = null)
        {
            // Status events go to the event source, which defaults to the palette being saved.
            eventSourcePalette = eventSourcePalette ?? palette;
            PublishStatus(eventSourcePalette, true);
            IPalette paletteToSave;
            // Loading and cloning happen together under the palette's monitor. The slower export
            // runs after the lock is released.
            lock (palette)
            {
                _paletteColorDataLoader.CheckColorsAreLoaded(palette, null);
                _paletteColorDataLoader.CheckColorDataIsLoaded(palette);
                paletteToSave = palette;
                // A palette with no file path yet is written directly. A palette that already has
                // one is written as a clone, and for palettes that are not user-created the
                // clone's bridge data is cleared, leaving the original's intact.
                if (!string.IsNullOrEmpty(palette.LocalDataFilePath))
                {
                    paletteToSave = palette.Clone();
                    if (palette.PaletteOrigin != PaletteOrigins.UserCreated)
                    {
                        paletteToSave.ClearBridgeData();
                    }
                }
            }
            // A palette saved earlier is re-saved with its existing file's extension; a first save
            // uses the provider's default extension.
            var fileExtension = string.IsNullOrEmpty(palette.LocalDataFilePath) ? _defaultFileExtensionProvider.DefaultSaveExtension : _fileUtility.GetExtension(palette.LocalDataFilePath);
            SavePalette(paletteToSave, fileExtension);
            // The path written may differ from the old one, for example after a system-provided
            // palette is turned into a downloaded one, so it is copied back onto the original.
            palette.LocalDataFilePath = paletteToSave.LocalDataFilePath;
            PublishStatus(eventSourcePalette, false, palette);
        }

        private void PublishStatus(IPalette palette, bool isSaving, IPalette resultPalette = null)
        {
            _eventAggregator.Publish(new PaletteSaveStatusChangedEventPayload(palette, isSaving, resultPalette));
            _logger.DebugTimedFormat("Palette [{0}] {1}", isSaving, palette, isSaving ? "is being saved" : string.Format("was saved to [{0}]", palette.LocalDataFilePath));
        }

        /// <summary>
        /// Any exception is logged and not rethrown, so the public SavePalette still publishes its
        /// completion event after a failed write.
        /// </summary>
        private void SavePalette(IPalette palette, string fileExtension)
        {
            try
            {
                SetBridgeToItemBinaryData(palette);
                // System-provided palettes become Downloaded and lose their path, so the folder
                // lookup below uses the Downloaded origin.
                if (palette.PaletteOrigin == PaletteOrigins.SystemProvided)
                {
                    palette.PaletteOrigin = PaletteOrigins.Downloaded;
                    palette.LocalDataFilePath = null;
                }
                var folderPath = _paletteGroupModel.GetFolderPathForPaletteType(palette.PaletteOrigin, palette.PaletteType);
                // The file name is the ObjectId plus the extension, so saving the same palette
                // again into the same folder targets the same file.
                var filePath = _fileUtility.CombinePath(folderPath, palette.ObjectId + fileExtension, false);
                // Bridge values are exported only when the palette has a bridge item.
                var colorExportType = palette.HasBridgeToItem ? ColorExportTypes.VisibleValues | ColorExportTypes.BridgeValues : ColorExportTypes.VisibleValues;
                var paletteExportSettings = new PaletteExportSettings {ColorExportType = colorExportType};
                _fileImporterExporter.ExportPaletteFile(palette, filePath, paletteExportSettings);
                palette.LocalDataFilePath = filePath;
                palette.SetBridgeToItemBinaryData(null, PaletteBinaryDataFormats.NotSet); // free up some memory
            }
            catch (Exception e)
            {
                _logger.ErrorFormat("Got an error saving palette [{0}] to file type {1}:{2}{3}", palette, fileExtension, Environment.NewLine, e);
            }
        }

        private void SetBridgeToItemBinaryData(IPalette palette)
        {
            // Only the Profile bridge mode is handled. Any other mode throws
            // ArgumentOutOfRangeException, which the caller logs, and the palette is not exported.
            if (!palette.HasBridgeToItem)
                return;
            if (palette.BridgeToItem.BridgeToMode == BridgeToModes.Profile)
            {
                var profileData = _fileUtility.ReadBytesFromFile(palette.BridgeToItem.FilePath);
                palette.SetBridgeToItemBinaryData(profileData, PaletteBinaryDataFormats.Profile);
                return;
            }
            throw new ArgumentOutOfRangeException();
        }

        public void MovePaletteFile(IPalette palette)
        {
            // The target is the folder for the palette's current origin and type, combined with
            // the palette's current file name.
            var folderPath = _paletteGroupModel.GetFolderPathForPaletteType(palette.PaletteOrigin, palette.PaletteType);
            var palettePath = _fileUtility.CombinePath(folderPath, _fileUtility.GetDirOrFileName(palette.LocalDataFilePath), false);
            if (palette.LocalDataFilePath == palettePath)
                throw new ApplicationException(string.Format("Cannot move palette [{0}] to same path.", palette));
            // An existing file at the target is deleted first, so the move does not collide with
            // it.
            if (_fileUtility.FileExists(palettePath))
                _fileUtility.DeleteFile(palettePath, false);
            _fileUtility.MoveFile(palette.LocalDataFilePath, palettePath);
            palette.LocalDataFilePath = palettePath;
            _eventAggregator.Publish(new PaletteFileMovedEventPayload(palette));
        }
    }
}
