/*
 * Flags a colour as out of the bridge gamut when its delta E from its bridge colour exceeds the
 * tolerance's bridge gamut threshold, measured under the given tolerance and lighting. The two
 * overloads take the conditions either loose or from a conditions set. The list method writes the
 * flag back onto each colour.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.Config;


namespace WelroLio.Core.Bridging
{
    [InjectedSingleton]
    public class BridgeGamutUtility : IBridgeGamutUtility
    {
        private readonly IDeltaEUtility _deltaEUtility;

        public BridgeGamutUtility(IDeltaEUtility deltaEUtility)
        {
            _deltaEUtility = deltaEUtility;
        }


        public bool IsBridgeColorOutOfGamut(IColor color, IColor bridgeColor, IDeltaETolerance deltaETolerance, IColorSpec lightingSpec)
        {
            double deltaE = _deltaEUtility.GetColorDeltaE(color, bridgeColor, deltaETolerance, lightingSpec);
            // Strictly greater: with a threshold of 2.0, a delta E of exactly 2.0 stays in gamut
            // and 2.1 is out.
            return deltaE > deltaETolerance.BridgeGamutThreshold;
        }

        public bool IsBridgeColorOutOfGamut(IColor color, IColor bridgeColor, BridgeConditionsSet bridgeConditionsSet)
        {
            return IsBridgeColorOutOfGamut(color, bridgeColor, bridgeConditionsSet.DeltaETolerance, bridgeConditionsSet.LightingSpec);
        }

        public void SetIsBridgeColorOutOfGamut(IList<IColor> colors, BridgeGamutConditionsSet bridgeGamutConditionsSet)
        {
            foreach (var color in colors)
            {
                // Colours with no bridge info key keep whatever flag they already had.
                if (!color.HasBridgeInfoKey)
                    continue;

                // Compute new flag
                color.IsBridgeOutOfGamut = IsBridgeColorOutOfGamut(color, color.BridgeColor, 
                    bridgeGamutConditionsSet.DeltaETolerance, 
                    bridgeGamutConditionsSet.LightingSpec);
            }
        }
    }
}
