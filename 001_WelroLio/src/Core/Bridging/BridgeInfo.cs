/*
 * Records a bridge colour together with the tolerance and lighting it was found under, plus an
 * optional out-of-gamut flag and bridge-to item.
 */
using System;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Bridging
{
    [Serializable]
    public class BridgeInfo
    {
        public BridgeInfo(IColor bridgeColor, IDeltaETolerance deltaETolerance, IColorSpec lightingSpec, bool? isOutOfGamutForBridgeColor = null, INamedBridgeItem bridgeToItem = null)
        {
            BridgeColor = bridgeColor;
            DeltaETolerance = deltaETolerance;
            LightingSpec = lightingSpec;

            IsBridgeOutOfGamut = isOutOfGamutForBridgeColor;
            BridgeToItem = bridgeToItem;
        }

        public IColor BridgeColor { get; private set; }

        #region Overrides of Object

        public override string ToString()
        {
            return string.Format("Bridged to color: {0}", BridgeColor.Name);
        }

        #endregion

        public IDeltaETolerance DeltaETolerance { get; private set; }
        public IColorSpec LightingSpec { get; private set; }

        /// <summary>
        /// Null unless the constructor was given a value or it is set later; unlike the colour and
        /// conditions, this and BridgeToItem stay writable after construction.
        /// </summary>
        public bool? IsBridgeOutOfGamut { get; set; }
        
        public INamedBridgeItem BridgeToItem { get; set; }
        public bool HasBridgeToItem { get { return BridgeToItem != null; } }

    }
}
