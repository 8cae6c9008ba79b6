/*
 * Selects the color values and the display name to export for one color, according to a palette's
 * export settings. For each selected color-space item, it looks up values in the color itself or,
 * for bridge keys on non-tint colors, in the matching bridge color. The first value key found is
 * used. It also picks the color to output, the plain color or its bridge color, and passes the
 * name through IExportColorNameGetter. GetColorValueByKey builds on this for formats that take
 * exactly one value.
 */
using System.Collections.Generic;
using WelroLio.Core.Bridging;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ImportExport
{
    /// <summary>
    /// Only read-only dependencies are held, so one shared instance can serve every call.
    /// </summary>
    [InjectedSingleton]
    public class ExportColorValueGetter : IExportColorValueGetter
    {
        private readonly ILogger _logger;
        private readonly IExportColorNameGetter _exportColorNameGetter;

        public ExportColorValueGetter(ILogger logger, IExportColorNameGetter exportColorNameGetter)
        {
            _logger = logger;
            _exportColorNameGetter = exportColorNameGetter;
        }

        #region IExportColorValueGetter Members

        public IList<ResolvedColorValue> GetColorValuesByKey(IColor color, IPaletteExportSettings exportSettings,
            bool isMasterStandard, out IColor colorToOutput, out string colorNameToExport)
        {
            var resolvedColorValues = new List<ResolvedColorValue>();

            // Starts from the color's own bridge color. If it has none, the first bridge entry
            // used below fills it in.
            IColor bridgeColor = color.HasBridgeInfoKey ? color.BridgeColor : null;

            if (exportSettings.HasColorSpaceItemsToExport)
            {
                foreach (PaletteExportColorSpaceItem paletteColorSpaceItemToExport in exportSettings.ColorSpaceItemsToExport)
                {
                    IColor referenceColor;
                    INamedBridgeItem bridgeToItem = null;

                    // Tints always use their own values, even for items keyed to a bridge.
                    if (paletteColorSpaceItemToExport.IsBridgeColorValueKey && !color.IsTint)
                    {
                        BridgeInfo bridgeInfo = color.BridgeInfos[paletteColorSpaceItemToExport.BridgeInfoKey];
                        referenceColor = bridgeInfo.BridgeColor;
                        bridgeToItem = bridgeInfo.BridgeToItem;

                        if (bridgeColor == null)
                        {
                            bridgeColor = referenceColor;
                        }
                    }
                    else
                    {
                        referenceColor = color;
                    }

                    IColorValue colorValue;

                    // Keys are tried in order and the first present one wins. With keys ["A", "B"]
                    // and only "B" present, the value for "B" is used. An item with no match adds
                    // nothing, so the result can have fewer entries than there are items.
                    foreach (string colorValueKey in paletteColorSpaceItemToExport.ColorValueKeys)
                    {
                        if (referenceColor.ColorValues.TryGetValue(colorValueKey, out colorValue))
                        {
                            resolvedColorValues.Add(new ResolvedColorValue(colorValue, bridgeToItem));
                            break;
                        }
                    }
                }
            }

            // For bridge exports this can be null when the color has no bridge color and no bridge
            // item was used.
            colorToOutput = exportSettings.ColorExportType == ColorExportTypes.Bridge ? bridgeColor : color;

            string origColorName = color.NameWithCompany;

            // An empty own name falls back to the bridge color's name, and an exception is thrown
            // if that is empty too. With no bridge color, the empty name is passed on unchanged.
            if (string.IsNullOrEmpty(origColorName) && (bridgeColor != null))
            {
                origColorName = bridgeColor.NameWithCompany;

                if (string.IsNullOrEmpty(origColorName))
                {
                    throw new System.ApplicationException("Cannot export when neither original nor bridge color name is null.");
                }
            }

            colorNameToExport = _exportColorNameGetter.GetColorNameForExport(origColorName, exportSettings.ColorExportType,
                isMasterStandard, exportSettings.ShouldStripZenviraFromColorNames);

            return resolvedColorValues;
        }

        public IColorValue GetColorValueByKey(IColor color, IPaletteExportSettings exportSettings, bool isMasterStandard,
            out string colorNameToExport)
        {
            IColor referenceColor;
            IList<ResolvedColorValue> resolvedColorValues = GetColorValuesByKey(color, exportSettings, isMasterStandard, out referenceColor,
                out colorNameToExport);

            // Any count other than one throws, including zero when no key matched.
            if (resolvedColorValues.Count != 1)
            {
                _logger.ErrorFormat("Found multiple color values selected for export: {0}",
                    string.Join(", ", resolvedColorValues));
                throw new System.ApplicationException("Only 1 color value key should be selected for export.");
            }

            return resolvedColorValues[0].ColorValue;
        }

        #endregion
    }
}
