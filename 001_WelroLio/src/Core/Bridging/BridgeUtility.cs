/*
 * Resolves bridge-to items and turns them into bridge colours. Profiles go through a profile
 * bridge info generator taken from the injection container and configured with the profile and
 * conditions. Palettes, bridge palettes and palette sets give the closest colour found by the
 * similar utility. GetAndApplyBridgeColorInfo ties these together, storing the result in the
 * colour's automatic bridge values under a key from the colour info key provider. Profile bridging
 * and palette lookups both use the default D50 lighting spec.
 */
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.Models;


namespace WelroLio.Core.Bridging
{
    [InjectedSingleton]
    public class BridgeUtility : IBridgeUtility
    {
        private readonly IInjectionContainer _injectionContainer;
        private readonly IProfileRecordReader _profileRecordReader;
        private readonly ISimilarUtility _similarUtility;
        private readonly IBridgeColorInfoUtility _bridgeColorInfoUtility;
        private readonly IBridgeColorInfoKeyProvider _bridgeColorInfoKeyProvider;

        public BridgeUtility(IInjectionContainer injectionContainer, IProfileRecordReader profileRecordReader, ISimilarUtility similarUtility, IBridgeColorInfoUtility bridgeColorInfoUtility, IBridgeColorInfoKeyProvider bridgeColorInfoKeyProvider)
        {
            _bridgeColorInfoKeyProvider = bridgeColorInfoKeyProvider;
            _injectionContainer = injectionContainer;
            _profileRecordReader = profileRecordReader;
            _similarUtility = similarUtility;
            _bridgeColorInfoUtility = bridgeColorInfoUtility;
        }

        #region Implementation of IBridgeUtility

        public void ApplyDefaultBridgeColor(IColor color, IColor bridgeColor, IDeltaETolerance deltaETolerance = null, IColorSpec lightingSpec = null)
        {
            // A null lighting spec falls back to the default D50 spec; a null tolerance is stored
            // as is.
            lightingSpec = lightingSpec ?? ColorSpecListModel.DefaultD50ColorSpec;

            color.BridgeInfos.Add("DefaultBridgeColor", new BridgeInfo(bridgeColor, deltaETolerance, lightingSpec));
            // The same fixed key is then selected as the colour's active bridge info key.
            color.BridgeInfoKey = "DefaultBridgeColor";
        }

        public IBridgeInfoGenerator CreateBridgeInfoGenerator(BridgeConditionsSet bridgeConditionsSet)
        {
            var bridgeToItem = bridgeConditionsSet.BridgeToItem;
            var mode = bridgeToItem.BridgeToMode;

            // Only profiles are handled; any other mode reaches the exception below, and a
            // Profile-mode item that is not a ProfileRecord fails the cast.
            if (mode == BridgeToModes.Profile)
            {
                var profile = (ProfileRecord) bridgeConditionsSet.BridgeToItem;
                var generator = _injectionContainer.GetInstance<IProfileBridgeInfoGenerator>();
                generator.Configure(profile, bridgeConditionsSet.DeltaETolerance, bridgeConditionsSet.LightingSpec);
                return generator;
            }

            throw new System.ApplicationException("Unsupported bridge-to item.");

        }

        /// <summary>
        /// A profile is matched by its file when the link names one, other items by ObjectId;
        /// failing that, an item of the same mode and name is taken.
        /// </summary>
        public INamedBridgeItem FindBridgeItem(IEnumerable<INamedBridgeItem> bridgeToItems, string name, string objectId, ItemFileLocations fileLocation, string fileName, BridgeToModes bridgeToMode)
        {
            // Null items and items of other modes are dropped first, so every later match lies
            // within the requested mode.
            var candidates = bridgeToItems.Where(item => item != null && item.BridgeToMode == bridgeToMode).ToList();
            // With a file name, a profile match needs the same file location and a file name equal
            // when ignoring case. If none matches, the result is null, with no fallback to
            // ObjectId or name.
            if (bridgeToMode == BridgeToModes.Profile && !string.IsNullOrEmpty(fileName))
                return candidates.FirstOrDefault(item => item.FileLocation == fileLocation && string.Equals(item.FileName, fileName, System.StringComparison.OrdinalIgnoreCase));

            // A null or empty objectId skips straight to the name match, which is exact and
            // case-sensitive; for example, objectId "" with name "Blue" returns the first
            // candidate named "Blue".
            return candidates.FirstOrDefault(item => !string.IsNullOrEmpty(objectId) && item.ObjectId == objectId)
                   ?? candidates.FirstOrDefault(item => item.Name == name);
        }

        /// <summary>
        /// A profile bridges through its transform; a palette or palette set gives its closest colour.
        /// </summary>
        public BridgeColorInfo GetBridgeColorInfo(Color color, INamedBridgeItem bridgeToItem, DeltaETolerance deltaETolerance)
        {
            switch (bridgeToItem.BridgeToMode)
            {
                case BridgeToModes.Profile:
                    // The generator is disposed when the block ends, after its single
                    // GenerateBridgeInfo call.
                    using (var generator = CreateBridgeInfoGenerator(new BridgeConditionsSet(bridgeToItem, deltaETolerance, ColorSpecListModel.DefaultD50ColorSpec)))
                    {
                        var bridgeInfo = generator.GenerateBridgeInfo(color);
                        // The generated bridge colour is cast to Color, and the out-of-gamut flag
                        // is passed through as the generator set it.
                        return new BridgeColorInfo((Color)bridgeInfo.BridgeColor, Properties.Resources.BridgeUtility_Bridge_To_, bridgeToItem.Name, bridgeInfo.IsBridgeOutOfGamut);
                    }
                case BridgeToModes.Palette:
                case BridgeToModes.BridgePalette:
                case BridgeToModes.PaletteSet:
                    // A palette set expands to its palettes; any other item of these modes is cast
                    // to a single palette.
                    var palettes = bridgeToItem is PaletteSet paletteSet
                        ? paletteSet.Palettes.Cast<IPalette>().ToList()
                        : new List<IPalette> { (IPalette)bridgeToItem };
                    var closestColor = _similarUtility.GetClosestColor(color, palettes, deltaETolerance, ColorSpecListModel.DefaultD50ColorSpec) as Color;
                    // No closest colour, or one that is not a Color, gives null.
                    return closestColor == null ? null : _bridgeColorInfoUtility.CreateClosestColorBridgeInfo(closestColor);
                default:
                    // Unlisted modes give null here, while CreateBridgeInfoGenerator throws for
                    // them.
                    return null;
            }
        }

        public IList<IProfileRecord> GetSortedProfileList()
        {
            // The reader returns the records sorted by colour space name and name.
            return _profileRecordReader.GetSystemProfiles();
        }

        public void GetAndApplyBridgeColorInfo(INamedBridgeItem bridgeToItem, DeltaETolerance deltaETolerance, Color color)
        {
            var bridgeColorInfo = GetBridgeColorInfo(color, bridgeToItem, deltaETolerance);
            // With no bridge info, the colour's stored values are left untouched.
            if (bridgeColorInfo == null)
                return;
            // The key the provider builds from the colour's conditions and illuminant (BridgeColorInfoAutoProvider.CurrentKey).
            var illuminant = color.AutoBridgeColorValues.IlluminantProvider?.SelectedIlluminant;
            // SelectedIlluminant is null when the colour has no illuminant provider, and that null
            // is passed on to the key provider. Assigning through the indexer replaces any info
            // already stored under the same key.
            color.AutoBridgeColorValues[_bridgeColorInfoKeyProvider.GenerateKey(bridgeToItem, deltaETolerance, illuminant)] = bridgeColorInfo;
        }

        #endregion
    }
}
