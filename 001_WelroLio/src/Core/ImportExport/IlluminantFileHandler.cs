/*
 * Keeps a map from illuminant file paths to the illuminant parsed from each file, and keeps the
 * illuminant state tracker in step with it as the folder watcher reports files being added,
 * changed, renamed or deleted. Each handler looks up the path in the map before it acts, so the
 * map decides which files count as known illuminants. New and modified files go through ParseFile
 * and GetIlluminantFromPaletteList, which read the file as CXF2 and take the first spectral colour
 * of the first palette. The tracker is only changed for paths that produce an illuminant, and the
 * map only records changes the tracker has taken.
 */
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Serialization;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ImportExport
{
    [InjectedSingleton]
    public class IlluminantFileHandler : IIlluminantFileHandler
    {
        readonly IIlluminantFolderWatcher _illuminantFolderWatcher;
        readonly ICxf2PaletteConverter _cxf2PaletteConverter;
        readonly IIlluminantStateTracker _illuminantStateTracker;
        readonly IFileUtility _fileUtility;

        /// <summary>
        /// Keyed by full file path. It is exposed as a mutable dictionary through
        /// IlluminantToFileMap, so outside code can change it too.
        /// </summary>
        readonly IDictionary<string, IlluminantColor> _illuminantToFileMap;

        public IlluminantFileHandler(IIlluminantFolderWatcher illuminantFolderWatcher,
                                     ICxf2PaletteConverter cxf2PaletteConverter,
                                     IIlluminantStateTracker illuminantStateTracker,
                                     IFileUtility fileUtility)
        {
            _illuminantFolderWatcher = illuminantFolderWatcher;
            _cxf2PaletteConverter = cxf2PaletteConverter;
            _illuminantStateTracker = illuminantStateTracker;
            _fileUtility = fileUtility;
            _illuminantToFileMap = new Dictionary<string, IlluminantColor>();
            // Subscribes in the constructor, so events raised by the watcher reach this instance
            // as soon as it exists.
            RegisterEvents();
        }

        public IDictionary<string, IlluminantColor> IlluminantToFileMap { get { return _illuminantToFileMap; } }

        void RegisterEvents()
        {
            _illuminantFolderWatcher.NewIlluminantDetected += OnNewIlluminantDetected;
            _illuminantFolderWatcher.DeleteIlluminantDetected += OnDeleteIlluminantDetected;
            _illuminantFolderWatcher.ModifyIlluminantDetected += OnModifyIlluminantDetected;
            _illuminantFolderWatcher.RenameIlluminantDetected += OnRenameIlluminantDetected;
        }

        /// <summary>
        /// A rename only re-keys the entry under the new path. The illuminant itself and the
        /// tracker are left alone, and a rename of an untracked path is ignored.
        /// </summary>
        void OnRenameIlluminantDetected(string filePath, string oldFilePath)
        {
            IlluminantColor illuminant;
            IlluminantToFileMap.TryGetValue(oldFilePath, out illuminant);
            if (illuminant != null)
            {
                IlluminantToFileMap.Remove(oldFilePath);
                IlluminantToFileMap.Add(filePath, illuminant);
            }
        }

        /// <summary>
        /// Untracked paths are ignored. For a tracked path the illuminant leaves the tracker first
        /// and then the map.
        /// </summary>
        void OnDeleteIlluminantDetected(string filePath)
        {
            IlluminantColor illuminant;
            IlluminantToFileMap.TryGetValue(filePath, out illuminant);
            if (illuminant != null)
            {
                _illuminantStateTracker.RemoveIlluminant(illuminant);
                IlluminantToFileMap.Remove(filePath);
            }
        }

        /// <summary>
        /// Only files already in the map are re-read, so a modify event for an unknown file does
        /// nothing. If the file no longer parses or yields no illuminant, the old entry is kept as
        /// it is.
        /// </summary>
        void OnModifyIlluminantDetected(string filePath)
        {
            IlluminantColor oldIlluminant;
            IlluminantToFileMap.TryGetValue(filePath, out oldIlluminant);
            if (oldIlluminant != null)
            {
                // Assume changes only occurring within file's Palette, not file name.
                var palettes = ParseFile(filePath);
                if (palettes != null)
                {
                    var newIlluminant = GetIlluminantFromPaletteList(palettes);
                    if (newIlluminant != null && oldIlluminant != newIlluminant)
                    {
                        var illuminantUpdated = _illuminantStateTracker.UpdateIlluminant(oldIlluminant, newIlluminant);
                        // The map is repointed only when the tracker accepts the update, so the
                        // map and the tracker keep holding the same illuminant object.
                        if (illuminantUpdated)
                            IlluminantToFileMap[filePath] = newIlluminant;
                    }
                }
            }
        }

        void OnNewIlluminantDetected(string filePath)
        {
            // Guards the Add below, which would throw on a path that is already a key.
            if (IlluminantToFileMap.ContainsKey(filePath))
                return;
            var palettes = ParseFile(filePath);
            if (palettes != null)
            {
                var illuminant = GetIlluminantFromPaletteList(palettes);
                if (illuminant == null)
                    return;
                _illuminantStateTracker.AddIlluminant(illuminant);
                IlluminantToFileMap.Add(filePath, illuminant);
            }
        }

        /// <summary>
        /// Reads the file through the retrying file read and parses it as user palettes. Callers
        /// treat a null result as nothing to import.
        /// </summary>
        IList<Palette> ParseFile(string filePath)
        {
            var xml = _fileUtility.GetFileContentAsStringTryMultipleTimes(filePath);
            var palettes = _cxf2PaletteConverter.ReadFromString(xml, PaletteTypes.User);
            return palettes;
        }

        /// <summary>
        /// Yields null when there is no palette, the first palette has no colours, or its first
        /// colour has no best spectral value. Example: a file with two palettes uses only the first
        /// colour of the first palette.
        /// </summary>
        static IlluminantColor GetIlluminantFromPaletteList(IList<Palette> palettes)
        {
            var palette = palettes.FirstOrDefault();
            if (palette == null)
                return null;

            var color = palette.Colors.FirstOrDefault();
            if (color == null)
                return null;

            var colorValueSpectral = color.ColorValues.BestSpectral;
            if (colorValueSpectral == null)
                return null;

            // Create IlluminantColor with same ObjectId as parsed from file
            var illuminant = new IlluminantColor(palette.Name, (ColorValueSpectral)colorValueSpectral) {ObjectId = palette.ObjectId};
            return illuminant;
        }
    }
}
