/*
 * Keeps the color spec list model in step with lighting files on disk, mapping each file path to
 * the one color spec built from it. Create, change and delete events look up the path in a shared
 * concurrent map. They parse the file through the importer, build a spec from the first color's
 * spectral values, and then add, update or remove that spec in the list model. A spec enters the
 * map only after the list model has taken it, so the map holds the specs this class put into the
 * model. Parse or build failures are logged and leave both the model and the map untouched.
 */
namespace WelroLio.Core.ImportExport
{
  using System.Collections.Concurrent;
  using System.Collections.Generic;
  using System.Linq;
  using System.Threading;
  using Config;
  using ColorObjects;
  using ColorObjectSupport;
  using Models;
  using Utility;

    [InjectedSingleton]
    public class LightingFileHandler : ILightingFileHandler
    {
        #region Constants and Fields

        private readonly IFileImporterExporter _fileImporterExporter;

        private readonly IColorSpecListModel _colorSpecListModel;

        private readonly IFileUtility _fileUtility;

        private readonly ILogger _logger;

        private readonly IColorValueFactory _colorValueFactory;

        /// <summary>
        /// Path-to-spec map, created lazily by FileToColorSpecMap; read it only through that
        /// property.
        /// </summary>
        private IDictionary<string, IColorSpec> _fileToColorSpecMap;

        #endregion

        #region Constructors and Destructors

        public LightingFileHandler(IFileImporterExporter fileImporterExporter, IColorSpecListModel colorSpecListModel, IFileUtility fileUtility,
            ILogger logger, IColorValueFactory colorValueFactory)
        {
            _fileImporterExporter = fileImporterExporter;
            _colorSpecListModel = colorSpecListModel;
            _fileUtility = fileUtility;
            _logger = logger;
            _colorValueFactory = colorValueFactory;
        }

        #endregion

        #region ILightingFileHandler Members

        /// <summary>
        /// Lazy thread-safe creation: CompareExchange installs a new dictionary only while the
        /// field is still null and returns the previous value. It returns null when this call
        /// installed its dictionary, so the field is read again; otherwise it returns the
        /// dictionary another thread installed first, so every caller sees one shared instance.
        /// </summary>
        private IDictionary<string, IColorSpec> FileToColorSpecMap => _fileToColorSpecMap ?? (Interlocked.CompareExchange(ref _fileToColorSpecMap, new ConcurrentDictionary<string, IColorSpec>(), null) ?? _fileToColorSpecMap);

        public void HandleLightingDeleted(string filePath)
        {
            IColorSpec colorSpecToModify;
            // Unknown paths, such as files that failed to parse when created, are only logged.
            if (!FileToColorSpecMap.TryGetValue(filePath, out colorSpecToModify))
            {
                _logger.DebugFormat("Lighting file [{0}] was deleted, but was not registered.", filePath);
                return;
            }

            // Removes the exact spec instance the model was given, then drops the mapping.
            _colorSpecListModel.RemoveColorSpec(colorSpecToModify);
            FileToColorSpecMap.Remove(filePath);
        }

        public void HandleLightingModified(string filePath)
        {
            IColorSpec colorSpecToModify;
            // Change events for paths not yet registered are skipped, so a change never adds a
            // spec; only HandleNewLighting does.
            if (!FileToColorSpecMap.TryGetValue(filePath, out colorSpecToModify))
            {
                _logger.DebugFormat("Lighting file [{0}] was modified, but has not been processed yet. This may happen at creation time.", filePath);
                return;
            }

            var palettes = ParseFile(filePath);
            if (palettes == null)
            {
                _logger.ErrorFormat("Lighting file [{0}] was modified, but contains no palettes.", filePath);
                return;
            }

            var lightingColorSpec = GetLightingSpecFromPalettes(palettes);
            // A null spec (no palette, color or spectral value) keeps the old spec. The map is
            // re-pointed only when the list model reports that the update succeeded, so map and
            // model keep referring to the same instance.
            if ((lightingColorSpec != null) && !ReferenceEquals(colorSpecToModify, lightingColorSpec))
            {
                if (_colorSpecListModel.UpdateColorSpec(colorSpecToModify, lightingColorSpec))
                {
                    FileToColorSpecMap[filePath] = lightingColorSpec;
                }
            }
        }

        /// <summary>
        /// A second create event for a path already registered, without a delete in between, is
        /// ignored.
        /// </summary>
        public void HandleNewLighting(string filePath)
        {
            // Skips a file that arrives from both the start-up scan and a Created event.
            if (FileToColorSpecMap.ContainsKey(filePath))
            {
                return;
            }

            var palettes = ParseFile(filePath);
            if (palettes == null)
            {
                _logger.ErrorFormat("Lighting file [{0}] was found, but contains no palettes.", filePath);
                return;
            }

            var lightingColorSpec = GetLightingSpecFromPalettes(palettes);
            if (lightingColorSpec == null)
            {
                _logger.ErrorFormat("Lighting file [{0}] was found, but contains no colors, or no spectral value in the first color.", filePath);
                return;
            }

            _colorSpecListModel.AddColorSpec(lightingColorSpec);
            FileToColorSpecMap.Add(filePath, lightingColorSpec);
        }

        private IList<IPalette> ParseFile(string filePath)
        {
            // The content is read only to reject missing or empty files before the importer parses
            // the file again by path; null here becomes the "contains no palettes" error in the
            // callers.
            var fileContent = _fileUtility.GetFileContentAsStringTryMultipleTimes(filePath);
            if (string.IsNullOrEmpty(fileContent))
            {
                return null;
            }

            var palettes = _fileImporterExporter
                .ImportPaletteFile(filePath, PaletteOrigins.UserCreated, PaletteTypes.User, ColorLoadMode.SolidsAndTints);

            return palettes;
        }

        /// <summary>
        /// Only the first palette and its first color define the lighting. A missing palette or
        /// color gives null.
        /// </summary>
        private IColorSpec GetLightingSpecFromPalettes(IList<IPalette> palettes)
        {
            var palette = palettes.FirstOrDefault();
            if (palette == null)
            {
                return null;
            }

            var color = palette.Colors.FirstOrDefault();
            if (color == null)
            {
                return null;
            }

            // Colors without spectral data give null, which HandleNewLighting logs as an error.
            var spectral = color.ColorValues.BestSpectral;
            if (spectral == null)
            {
                return null;
            }

            var spectralToUse = GetPositiveSpectralColorValue(spectral);
            // The spec takes the palette's name, so the palette name is what labels the lighting
            // in the list.
            var result = new ColorSpec(palette.Name, spectralToUse);

            return result;
        }

        /// <summary>
        /// Clamps negative reflectances to zero. Example: values 0.2, -0.05, 0.4 become 0.2, 0, 0.4
        /// in a new generated spectral that keeps the color spec and first wavelength. If no value
        /// is negative, the original value object is returned as is.
        /// </summary>
        private IColorValueSpectral GetPositiveSpectralColorValue(IColorValueSpectral colorValueSpectral)
        {
            var array = colorValueSpectral.Reflectances.ToArray();

            var foundChanged = false;
            for (var i = 0; i < array.Length; i++)
            {
                if (array[i] < 0)
                {
                    foundChanged = true;
                    array[i] = 0;
                }
            }

            var result = foundChanged ? _colorValueFactory.CreateSpectral(ColorValueGenerated.Yes, colorValueSpectral.ColorSpec, array,
                colorValueSpectral.FirstWavelength, 10) : colorValueSpectral;

            return result;
        }

        #endregion
    }
}
