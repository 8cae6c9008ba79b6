using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Bridging
{
    /// <summary>
    /// This is a class that looks-up and provides bridge color info keys, which are used for storing and retrieving bridged colors in a dictionary.
    /// </summary>
    [InjectedSingleton]
    public class BridgeColorInfoKeyProvider : IBridgeColorInfoKeyProvider
    {
        private const string PaletteBridgeKeyFormat = "BrgTo:{0}";
        private const string DefaultKeyFormat = "BrgTo:{0} dE:{1} Illum:{2} {3}";
        private const string DefaultKeyFormatWithObserver = "BrgTo:{0} dE:{1} Illum:{2}/{3}";

        /// <summary>
        /// Gets the current key from the specified bridge to item, DeltaE tolerance and illuminant.
        /// The key may look like one of the following formats:
        /// format, when bridging to a palette: "BrgTo:{0}".
        /// format, with a spectral illuminant: "BrgTo:{0} dE:{1} Illum:{2} {3}".
        /// format, otherwise: "BrgTo:{0} dE:{1} Illum:{2}/{3}".
        /// </summary>
        /// <param name="bridgeToItem"></param>
        /// <param name="deltaETolerance"></param>
        /// <param name="illuminant"></param>
        /// <returns></returns>
        public string GenerateKey(INamedBridgeItem bridgeToItem, DeltaETolerance deltaETolerance, IlluminantColor illuminant)
        {
            BridgeToModes bridgeMode = bridgeToItem.BridgeToMode;
            if (bridgeMode == BridgeToModes.BridgePalette)
            {
                // Palette bridging ignores tolerance and illuminant, so every setting for a
                // palette shares one cache entry.
                return string.Format(PaletteBridgeKeyFormat, bridgeToItem.ObjectId);
            }

            // Spectral illuminants are keyed by their id, while others are keyed by their observer
            // number, giving a different key for each observer.
            if (illuminant.IsSpectralIlluminant)
            {
                // System tolerances are keyed by their calculation method and custom tolerances by
                // their id, so two system tolerances with the same method share one key.
                return string.Format(DefaultKeyFormat, bridgeToItem.ObjectId,
                             deltaETolerance.IsSystemTolerance ? deltaETolerance.DeltaECalculation.ToString() : deltaETolerance.ObjectId,
                             illuminant.IlluminantType, illuminant.ObjectId
                             );
            }

            return string.Format(DefaultKeyFormatWithObserver, bridgeToItem.ObjectId,
                         deltaETolerance.IsSystemTolerance ? deltaETolerance.DeltaECalculation.ToString() : deltaETolerance.ObjectId,
                         illuminant.IlluminantType, (int)illuminant.Observer
                         );
        }
    }
}
