/*
 * Finds which color spaces and export items every color in a palette has in common, and reports
 * spectral and tint facts about a palette. GetColorSpaceItems walks each color and each of its
 * bridge colors and turns every accepted color value into a text key through the name helpers. It
 * tallies, per key, how many palette colors supplied that key, using a sorted dictionary that the
 * helpers share for the length of one call. Only keys reached by every color are returned.
 * GetColorSpaces does a simpler tally over the ColorSpaces enum values, and the remaining public
 * methods scan colors for wavelength bounds, measurement geometry and missing tints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.Bridging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Interop;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ColorObjectSupport
{
    /// <summary>
    /// Holds only the injected services in fields; every tally lives in locals of one call, so
    /// separate calls share no counting state.
    /// </summary>
    [InjectedSingleton]
    public class PaletteColorSpaceUtility : IPaletteColorSpaceUtility
    {
        #region Constants

        private const string ExportColorSpaceItemSpectralNameFormat = "{0} ({1}-{2})"; // Spectral (FirstWavelength-LastWavelength) e.g., "Spectral (400-800)"
        private const string ExportColorSpaceItemSpectralBridgeNameFormat = "{0} ({1}-{2} - {3})"; // Spectral (FirstWavelength-LastWavelength - From) e.g., "Spectral (400-800 - Coated)"
        private const string ExportColorSpaceItemNonSpectralNameFormat = "{0} ({1})"; // {ColorSpaceName} ({Illuminant}) e.g., "sRGB (2-degree D65)"
        private const string ExportColorSpaceItemNonSpectralBridgeNameFormat = "{0} ({1} - {2})"; // {ColorSpaceName} ({Illuminant} - {From}) e.g., "sRGB (2-degree D65 - Coated)"

        #endregion

        #region Members

        private readonly ILocalizedStringUtility _localizedStringUtility;
        /// <summary>
        /// Used only to turn two lighting specs into Lab keys, so that the specs can be compared as
        /// plain strings.
        /// </summary>
        private readonly IColorValueKeyProvider _colorValueKeyProvider;
        /// <summary>
        /// Consulted once per GetColorSpaceItems call to decide whether Lab values are left out for
        /// the whole palette.
        /// </summary>
        private readonly IPaletteListModel _paletteListModel;

        #endregion

        #region ExportColorSpaceItemCount Class

        /// <summary>
        /// Tally for one export key: the item built from the first value that produced the key,
        /// plus the number of palette colors that reached it.
        /// </summary>
        private class ExportColorSpaceItemCount
        {
            public ExportColorSpaceItemCount(PaletteExportColorSpaceItem item)
            {
                Item = item;
            }

            public PaletteExportColorSpaceItem Item { get; private set; }
            /// <summary>
            /// Number of distinct palette colors that produced this key; an item is exported only
            /// when this equals the palette's color count.
            /// </summary>
            public int Count { get; set; }
            /// <summary>
            /// Set when the current color has already been counted, so that the color's other
            /// values or its bridge colors landing on the same key do not count it twice;
            /// GetColorSpaceItems clears it before each color.
            /// </summary>
            public bool CountedForColor { get; set; }

            public override string ToString()
            {
                return string.Format("{0}: {1}", Item, Count);
            }
        }

        #endregion

        #region Construction

        public PaletteColorSpaceUtility(
            ILocalizedStringUtility localizedStringUtility,
            IPaletteListModel paletteListModel,
            IColorValueKeyProvider colorValueKeyProvider)
        {
            _localizedStringUtility = localizedStringUtility;
            _colorValueKeyProvider = colorValueKeyProvider;
            _paletteListModel = paletteListModel;
        }

        #endregion

        #region API Methods

        /// <summary>
        /// Returns the enum values present in every color. With an empty palette every count is 0,
        /// which equals the color count of 0, so all enum values are returned. With
        /// forBridgeColors, colors without a bridge key are skipped but still count toward the
        /// total, so one such color makes the result empty.
        /// </summary>
        public IEnumerable<ColorSpaces> GetColorSpaces(IPalette palette, bool forBridgeColors = false, bool skipGeneratedColorSpaces = false)
        {
            var colorSpaces = Enum<ColorSpaces>.GetValues();

            // Seeding every enum value with 0 means the increment below always finds its key.
            var colorSpaceCounts = colorSpaces.ToDictionary(colorSpace => colorSpace, colorSpace => 0);

            foreach (var color in palette.Colors)
            {
                if (forBridgeColors && !color.HasBridgeInfoKey)
                    continue;

                var colorValues = forBridgeColors ? color.BridgeColor.ColorValues : color.ColorValues;

                // Display RGB values never count, and generated values are dropped only when
                // skipGeneratedColorSpaces is set.
                var colorValueColorSpaces = from keyValue in colorValues
                    where (!(keyValue.Value is IColorValueDisplayRgb) &&
                        (!skipGeneratedColorSpaces || !keyValue.Value.IsGenerated))
                    select keyValue.Value.ColorSpace;

                // A color holding two values in the same space adds once. For example, two Lab
                // values under different illuminants give Lab +1, so the count can never exceed
                // the color count.
                var distinctColorValueColorSpaces = colorValueColorSpaces.Distinct();

                distinctColorValueColorSpaces.ForEach(colorSpace => colorSpaceCounts[colorSpace] = colorSpaceCounts[colorSpace] + 1);
            }

            // The set of color spaces that are contained in every color in the palette.
            return from keyValue in colorSpaceCounts
                   where keyValue.Value == palette.Colors.Count
                   select keyValue.Key;
        }

        /// <summary>
        /// Each color is tallied first, then its bridge colors, into one dictionary keyed by
        /// display name, and only items reached by all colors are kept. For example, with three
        /// colors where only two carry a CMYK value with a Lab beside it, the CMYK key reaches 2,
        /// falls short of 3 and is dropped.
        /// </summary>
        public IList<PaletteExportColorSpaceItem> GetColorSpaceItems(
            IPalette palette,
            bool skipSpectralColorSpaces = false,
            bool skipGeneratedColorSpaces = false,
            bool requireLightingNameInExportItems = true,
            bool exportCachedBridgeValues = true,
            IColorSpec lightingSpecToMatch = null)
        {
            var colorSpaceCounts = new SortedDictionary<string, ExportColorSpaceItemCount>();
            // Lab values are left out for every color when the palette is dependent or derived
            // from a dependent one.
            var skipLabColorSpace = _paletteListModel.IsDependentOrDerivedFromDependent(palette);

            foreach (var color in palette.Colors)
            {
                // Reset per color so that the main color and each of its bridge colors together
                // add at most one to any key.
                foreach (var itemCount in colorSpaceCounts.Values)
                    itemCount.CountedForColor = false;

                // The caller's lighting spec applies to the palette color itself; the bridge
                // colors below use their own.
                GetExportColorSpaceCountForColor(color, skipSpectralColorSpaces, skipGeneratedColorSpaces, skipLabColorSpace, requireLightingNameInExportItems, colorSpaceCounts, false, lightingSpecToMatch);

                if (!color.HasBridgeInfos)
                    continue;

                foreach (var keyValue in color.BridgeInfos)
                {
                    // With exportCachedBridgeValues off, only the bridge info whose key matches
                    // the color's current BridgeInfoKey is tallied.
                    if (exportCachedBridgeValues || (keyValue.Key == color.BridgeInfoKey))
                    {
                        var bridgeInfo = keyValue.Value;

                        // Bridge values are flagged as bridge values and carry their bridge key
                        // and target name. The target name becomes part of the text key, so the
                        // same space bridged to two targets yields two separate items.
                        GetExportColorSpaceCountForColor(
                            bridgeInfo.BridgeColor,
                            skipSpectralColorSpaces,
                            skipGeneratedColorSpaces,
                            skipLabColorSpace,
                            requireLightingNameInExportItems,
                            colorSpaceCounts,
                            true,
                            bridgeInfo.LightingSpec,
                            keyValue.Key,
                            bridgeInfo.HasBridgeToItem ? bridgeInfo.BridgeToItem.Name : null);
                    }
                }
            }

            // An item survives only if its count equals the palette's color count. A color that
            // supplies the same key through several values or bridges adds only once.
            var uniqueSortedExportColorSpaceItems =
                from keyValue in colorSpaceCounts
                where keyValue.Value.Count == palette.Colors.Count // all colors must have the color space.
                orderby keyValue.Value.Item.BridgeToItemName, keyValue.Value.Item.ColorSpace
                select keyValue.Value.Item;

            // The default string comparer puts a null BridgeToItemName first, so items from the
            // colors themselves come before bridge items; within each group, items follow the
            // ColorSpace enum order.
            var list = uniqueSortedExportColorSpaceItems.ToList();

            return list;
        }

        /// <summary>
        /// Adds one count per palette color to the item keyed by each accepted value's export name. Display
        /// RGB, generated values when skipped, Lab when skipped, and spectrals when skipped are
        /// left out.
        /// </summary>
        private void GetExportColorSpaceCountForColor(IColor color, bool skipSpectralColorSpaces, bool skipGeneratedColorSpaces, bool skipLabColorSpace, bool requireLightingNameInExportItems, IDictionary<string, ExportColorSpaceItemCount> colorSpaceCounts, bool isBridgeColor, IColorSpec lightingSpecToMatch = null, string bridgeInfoKey = null, string bridgeToItemName = null)
        {
            // A value that passes the filters below produces exactly one key; a value that is
            // rejected adds nothing for this color.
            foreach (var keyValue in color.ColorValues)
            {
                var colorValue = keyValue.Value;

                if (colorValue is IColorValueDisplayRgb)
                    continue;

                if (skipGeneratedColorSpaces && colorValue.IsGenerated)
                    continue;

                if ((colorValue is IColorValueLab) && skipLabColorSpace)
                    continue;

                // Fetched before the spectral and non-spectral split, so a CMYK+N value with an
                // unsupported channel count throws here regardless of the skip flags.
                var colorSpaceName = GetLocalizedColorSpaceName(colorValue);
                string key;
                string name;

                // Spectrals
                var colorValueSpectral = colorValue as IColorValueSpectral;
                if (null != colorValueSpectral)
                {
                    if (skipSpectralColorSpaces)
                        continue;

                    // Spectral keys depend on spectrals already in the dictionary, not only on
                    // this value, so the order of colors decides which wavelength range appears in
                    // the key.
                    GetNameAndKeyForSpectralColorValue(keyValue, colorValueSpectral, colorSpaceCounts, colorSpaceName, isBridgeColor, bridgeToItemName, out key, out name);
                }

                // non-spectrals
                else
                {
                    // A false result means the value has no usable lighting name or fails the
                    // lighting match, and it is skipped.
                    if (!GetNameAndKeyForNonSpectralColorValue(color, colorValue, colorSpaceName, requireLightingNameInExportItems, isBridgeColor, bridgeToItemName, lightingSpecToMatch, out key))
                        continue;

                    name = key;
                }

                UpdateExportColorSpaceCount(keyValue, colorSpaceCounts, key, name, isBridgeColor, bridgeInfoKey, bridgeToItemName);
            }
        }

        /// <summary>
        /// Spaces that vary with lighting take their illuminant from the value itself. Other spaces
        /// borrow the color's best Lab, and when no such value exists they fall back to the bare
        /// space name or are rejected, depending on requireLightingNameInExportItems. Returns false
        /// only in those rejecting cases.
        /// </summary>
        private bool GetNameAndKeyForNonSpectralColorValue(IColor color, IColorValue colorValue, string colorSpaceName, bool requireLightingNameInExportItems, bool isBridgeColor, string bridgeToItemName, IColorSpec lightingSpecToMatch, out string key)
        {
            var differsWithLighting = ColorSpaceValueDiffersWithLighting(colorValue.ColorSpace);
            // BestLab is the only way a CMYK, Munsell or CMYK+N value gets a lighting context, so
            // a color without Lab gives these spaces no bracketed name.
            var bridgeColorValue = differsWithLighting ? colorValue : color.ColorValues.BestLab;
            if (null == bridgeColorValue)
            {
                if (!requireLightingNameInExportItems)
                {
                    key = colorSpaceName;
                    return true;
                }
                key = null;
                return false;
            }

            // A lighting mismatch rejects only Lab values and bridge colors. Other spaces of the
            // palette color keep their key even when their lighting differs from
            // lightingSpecToMatch.
            if (null != lightingSpecToMatch)
            {
                var keyLab1 = _colorValueKeyProvider.GenerateKeyLab(lightingSpecToMatch);
                var keyLab2 = _colorValueKeyProvider.GenerateKeyLab(bridgeColorValue.ColorSpec);

                if (keyLab2 != keyLab1)
                {
                    if ((colorValue.ColorSpace == ColorSpaces.Lab) || (isBridgeColor))
                    {
                        key = null;
                        return false;
                    }
                }
            }

            // Taken from the chosen value's spec, so a bridge CMYK key shows the illuminant of the
            // bridge color's best Lab.
            var defaultTristimulusName = bridgeColorValue.ColorSpec.DefaultTristimulusName;

            if (isBridgeColor)
            {
                key = string.Format(ExportColorSpaceItemNonSpectralBridgeNameFormat, colorSpaceName, defaultTristimulusName, bridgeToItemName);
            }
            else
            {
                // For spaces that do not vary with lighting the bracket holds a fixed label
                // instead of the illuminant, e.g. "CMYK (ZENVIRA Color Bridge)".
                var name = differsWithLighting ? defaultTristimulusName : "ZENVIRA Color Bridge";
                key = string.Format(ExportColorSpaceItemNonSpectralNameFormat, colorSpaceName, name);
            }

            return true;
        }

        /// <summary>
        /// Classifies the space for the key builder. Any ColorSpaces value not listed here throws,
        /// so a new enum member must be added to one of the two groups before palettes containing
        /// it can be exported.
        /// </summary>
        private static bool ColorSpaceValueDiffersWithLighting(ColorSpaces colorSpace)
        {
            switch (colorSpace)
            {
                case ColorSpaces.AdobeRgb:
                case ColorSpaces.Html:
                case ColorSpaces.Lab:
                case ColorSpaces.Lch:
                case ColorSpaces.Rgb:
                case ColorSpaces.sRgb:
                case ColorSpaces.Xyz:
                    return true;

                case ColorSpaces.Cmyk:
                case ColorSpaces.CmykPlusN:
                case ColorSpaces.Munsell:
                case ColorSpaces.Spectral:
                    return false;

                default:
                    throw new ArgumentOutOfRangeException("colorSpace");
            }
        }

        /// <summary>
        /// Only the first spectral for each bridge flag fixes the key, with its wavelength range in
        /// the text. Later spectrals with the same flag reuse that key whatever their range, so all
        /// spectrals of a palette land on one item. This holds for bridge spectrals too, whatever
        /// their bridge target.
        /// </summary>
        private static void GetNameAndKeyForSpectralColorValue(KeyValuePair<string, IColorValue> colorKeyValue, IColorValueSpectral colorValueSpectral, IEnumerable<KeyValuePair<string, ExportColorSpaceItemCount>> colorSpaceCounts, string colorSpaceName, bool isBridgeColor, string bridgeToItemName, out string key, out string name)
        {
            // If the colorspace keyvalue contains a spectral with a differing number of wavelengths than this colorvalue, add the key (and leave name set to the key we generated.
            var sameColorSpaceKeyValue = colorSpaceCounts
                .FirstOrDefault(x => ((x.Value.Item.ColorSpace == ColorSpaces.Spectral) && (x.Value.Item.IsBridgeColorValueKey == isBridgeColor)));

            // The default KeyValuePair from FirstOrDefault has a null Value, which marks that no
            // spectral item exists yet for this flag.
            if (sameColorSpaceKeyValue.Value != null)
            {
                key = sameColorSpaceKeyValue.Key;
                name = key;

                // if the spectral is different, append a variable wavelengths sufifx to the name of the existing one and the new one.
                // the cached key to export colorspace item dictionary will use a single instance of the item, so we only need to change the existing one's name.
                if (!sameColorSpaceKeyValue.Value.Item.ColorValueKeys.Contains(colorKeyValue.Key))
                {
                    // Spectral (Variable)
                    name = isBridgeColor
                            ? string.Format(ExportColorSpaceItemNonSpectralBridgeNameFormat, colorSpaceName, WelroLio.Properties.Resources.PaletteColorSpaceUtility_VariableWavelengthsLabel, bridgeToItemName)
                            : string.Format(ExportColorSpaceItemNonSpectralNameFormat, colorSpaceName, WelroLio.Properties.Resources.PaletteColorSpaceUtility_VariableWavelengthsLabel);

                    // Only the existing item is renamed; the key stays the same, so a 400-700
                    // value and a 380-730 value share one item that now carries the
                    // variable-wavelength label.
                    sameColorSpaceKeyValue.Value.Item.Name = name;
                }
            }
            else
            {
                // For example, a first spectral spanning 400 to 700 with the name "Spectral" gives
                // the key "Spectral (400-700)".
                key = isBridgeColor
                    ? string.Format(ExportColorSpaceItemSpectralBridgeNameFormat, colorSpaceName, colorValueSpectral.FirstWavelength, colorValueSpectral.LastWavelength, bridgeToItemName)
                    : string.Format(ExportColorSpaceItemSpectralNameFormat, colorSpaceName, colorValueSpectral.FirstWavelength, colorValueSpectral.LastWavelength);

                name = key;
            }
        }

        /// <summary>
        /// The first value seen for a key sets the item's name, color space and bridge fields;
        /// later values only add their value key. The count rises once per palette color.
        /// </summary>
        private static void UpdateExportColorSpaceCount(KeyValuePair<string, IColorValue> colorKeyValue, IDictionary<string, ExportColorSpaceItemCount> colorSpaceCounts, string key, string name, bool isBridgeColorValue, string bridgeInfoKey, string bridgeToItemName)
        {
            var colorValueKey = colorKeyValue.Key;
            var colorValue = colorKeyValue.Value;

            ExportColorSpaceItemCount colorSpaceItemCount;
            PaletteExportColorSpaceItem colorSpaceItem;

            // On a hit, the name argument is ignored, so the item keeps the name from its first
            // value, or the one set by the spectral rename.
            if (colorSpaceCounts.TryGetValue(key, out colorSpaceItemCount))
            {
                colorSpaceItem = colorSpaceItemCount.Item;
            }
            else
            {
                // The color space, bridge key and bridge target are fixed by the first value that
                // produces the key.
                colorSpaceItem = new PaletteExportColorSpaceItem(name, colorValueKey, isBridgeColorValue)
                {
                    ColorSpace = colorValue.ColorSpace,
                    BridgeInfoKey = bridgeInfoKey,
                    BridgeToItemName = bridgeToItemName
                };
                
                colorSpaceItemCount = new ExportColorSpaceItemCount(colorSpaceItem);
                colorSpaceCounts.Add(key, colorSpaceItemCount);
            }

            // The item's value keys are what the spectral helper checks to decide whether a later
            // spectral differs, so each value key is stored once.
            if (!colorSpaceItem.ColorValueKeys.Contains(colorValueKey))
            {
                colorSpaceItem.AddColorValueKey(colorValueKey);
            }
            // The count rises once per palette color, however many of its values share the key.
            if (!colorSpaceItemCount.CountedForColor)
            {
                colorSpaceItemCount.Count += 1;
                colorSpaceItemCount.CountedForColor = true;
            }
        }

        /// <summary>
        /// CMYK+N is named by its channel count rather than by its enum value, so 5 to 8 channels
        /// get distinct localized names.
        /// </summary>
        private string GetLocalizedColorSpaceName(IColorValue colorValue)
        {
            var cmykPlusN = colorValue as IColorValueCmykPlusN;
            if (null != cmykPlusN)
            {
                XRColorSpace colorSpace;
                switch (cmykPlusN.ValueCount)
                {
                    case 5:
                        colorSpace = XRColorSpace.FiveColor;
                        break;
                    case 6:
                        colorSpace = XRColorSpace.SixColor;
                        break;
                    case 7:
                        colorSpace = XRColorSpace.SevenColor;
                        break;
                    case 8:
                        colorSpace = XRColorSpace.EightColor;
                        break;
                    default:
                        // Counts below 5 or above 8 have no name mapping and stop the whole export
                        // item scan.
                        throw new ApplicationException("CMYK+N must have between 5 and 8 colors.");
                }

                return _localizedStringUtility.GetLocalizedColorSpaceName(colorSpace);
            }

            return _localizedStringUtility.GetLocalizedColorSpaceName(colorValue.ColorSpace);
        }

        /// <summary>
        /// Scans every spectral of every color, taking the smallest first wavelength and the
        /// largest last wavelength. For example, spectrals spanning 400-700 and 380-730 give 380
        /// and 730. The increment is the one from the last spectral visited. With no spectral at
        /// all, every output is -1.
        /// </summary>
        public void GetPaletteSpectralParameters(IPalette palette, out int firstWavelength, out int lastWavelength, out int wavelengthIncrement)
        {
            bool spectralFound = false;
            // The extreme sentinels ensure the first spectral found replaces both bounds.
            firstWavelength = int.MaxValue;
            lastWavelength = int.MinValue;
            wavelengthIncrement = -1;

            foreach (var color in palette.Colors)
            {
                foreach (var colorValue in color.ColorValues.Values)
                {
                    var spectral = colorValue as IColorValueSpectral;
                    if (spectral != null)
                    {
                        spectralFound = true;
                        if (spectral.FirstWavelength < firstWavelength)
                        {
                            firstWavelength = spectral.FirstWavelength;
                        }

                        if (spectral.LastWavelength > lastWavelength)
                        {
                            lastWavelength = spectral.LastWavelength;
                        }

                        // Overwritten on each spectral, so mixed increments report only the last
                        // one seen.
                        wavelengthIncrement = spectral.WavelengthIncrement;
                    }
                }
            }

            // Without this reset, the int.MaxValue and int.MinValue sentinels would reach the
            // caller.
            if (!spectralFound)
            {
                firstWavelength = -1;
                lastWavelength = -1;
                wavelengthIncrement = -1;
            }
        }

        /// <summary>
        /// Looks only at each color's best spectral and returns true at the first one whose
        /// geometry is neither spherical variant. An empty palette, or one with no spectrals, gives
        /// false.
        /// </summary>
        public bool DoesPaletteHaveNonSphericalSpectrals(IPalette palette)
        {
            if (!palette.HasColors)
                return false;

            foreach (var color in palette.Colors)
            {
                var colorValues = color.ColorValues;

                if (colorValues.HasSpectral)
                {
                    var spectralColorValue = colorValues.BestSpectral;

                    if ((spectralColorValue.ColorSpec.MeasurementGeometry != MeasurementGeometries.SphericalSpecularExcluded) &&
                        (spectralColorValue.ColorSpec.MeasurementGeometry != MeasurementGeometries.SphericalSpecularIncluded))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true at the first color without tints, and false for an empty palette or when
        /// every checked color has tints.
        /// </summary>
        public bool DoesPaletteHaveNonTintColors(IPalette palette)
        {
            if (!palette.HasColors)
                return false;

            // For system-provided palettes only the first color is examined; reaching the second
            // index returns false straight away.
            for (var i = 0; i < palette.Colors.Count; i++)
            {
                // Norms/Non-Unique Palettes can only have a single color
                if ((palette.PaletteOrigin == PaletteOrigins.SystemProvided) && (i > 0))
                    return false;

                var color = palette.Colors[i];
                if (!color.HasTints)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
