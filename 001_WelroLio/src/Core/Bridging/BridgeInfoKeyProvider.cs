/*
 * Builds the string key that names one set of bridge conditions, so results computed under equal
 * conditions share a key.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;


namespace WelroLio.Core.Bridging
{
    [InjectedSingleton]
    public class BridgeInfoKeyProvider : IBridgeInfoKeyProvider
    {
        private const string PaletteBridgeKeyFormat = "BrgTo:{0}";
        private const string DefaultKeyFormat = "BrgTo:{0} dE:{1} Light:{2} {3}";
        private const string DefaultKeyFormatWithObserver = "BrgTo:{0} dE:{1} Light:{2}/{3}";

        public string GenerateKey(BridgeConditionsSet bridgeConditions)
        {
            return GenerateKey(bridgeConditions.BridgeToItem, bridgeConditions.DeltaETolerance, bridgeConditions.LightingSpec);
        }

        public string GenerateKey(INamedBridgeItem bridgeToItem, IDeltaETolerance deltaETolerance, IColorSpec lightingSpec)
        {
            var mode = bridgeToItem.BridgeToMode;

            // Bridge palettes are keyed by their ObjectId alone, so tolerance and lighting never
            // change their key.
            if (mode == BridgeToModes.BridgePalette)
            {
                return string.Format(PaletteBridgeKeyFormat, bridgeToItem.ObjectId);
            }

            // Special case check for spectral since in that case we treat observer differently, so when the observer is changed it does not change the key.
            if (lightingSpec.IsSpectralIlluminant)
                return string.Format(DefaultKeyFormat, bridgeToItem.ObjectId,
                    deltaETolerance.IsSystemTolerance ? deltaETolerance.DeltaECalculation.ToString() : deltaETolerance.ObjectId, lightingSpec.IlluminantType, lightingSpec.ObjectId);

            // In the spectral case above, the spec's ObjectId follows a space; here the observer
            // follows a slash as its integer value. The tolerance part is the calculation name for
            // a system tolerance and the tolerance's ObjectId for any other, so item P1 with
            // custom tolerance T7 and observer value 10 gives "BrgTo:P1 dE:T7 Light:", then the
            // illuminant type, then "/10".
            return string.Format(DefaultKeyFormatWithObserver, bridgeToItem.ObjectId,
                deltaETolerance.IsSystemTolerance ? deltaETolerance.DeltaECalculation.ToString() : deltaETolerance.ObjectId, lightingSpec.IlluminantType, (int)lightingSpec.Observer);
        }
    }
}
