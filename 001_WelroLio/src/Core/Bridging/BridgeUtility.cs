using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Models;


namespace WelroLio.Core.Bridging
{
    [InjectedSingleton]
    public class BridgeUtility : IBridgeUtility
    {
        private readonly IInjectionContainer _injectionContainer;

        public BridgeUtility(IInjectionContainer injectionContainer)
        {
            _injectionContainer = injectionContainer;
        }

        #region Implementation of IBridgeUtility

        /// <summary>
        /// Lighting falls back to D50 when none is given; tolerance may stay null.
        /// </summary>
        public void ApplyDefaultBridgeColor(IColor color, IColor bridgeColor, IDeltaETolerance deltaETolerance = null, IColorSpec lightingSpec = null)
        {
            lightingSpec = lightingSpec ?? ColorSpecListModel.DefaultD50ColorSpec;

            // A colour can hold only one default entry, because Add throws when the key already
            // exists.
            color.BridgeInfos.Add("DefaultBridgeColor", new BridgeInfo(bridgeColor, deltaETolerance, lightingSpec));
            color.BridgeInfoKey = "DefaultBridgeColor";
        }

        public IBridgeInfoGenerator CreateBridgeInfoGenerator(BridgeConditionsSet bridgeConditionsSet)
        {
            var bridgeToItem = bridgeConditionsSet.BridgeToItem;
            // Only the profile mode is supported; every other mode ends in the exception below.
            var mode = bridgeToItem.BridgeToMode;

            if (mode == BridgeToModes.Profile)
            {
                // The cast needs the profile-mode item to be a ProfileRecord, and throws
                // otherwise.
                var profile = (ProfileRecord) bridgeConditionsSet.BridgeToItem;
                var generator = _injectionContainer.GetInstance<IProfileBridgeInfoGenerator>();
                generator.Configure(profile, bridgeConditionsSet.DeltaETolerance, bridgeConditionsSet.LightingSpec);
                return generator;
            }

            throw new System.ApplicationException("Unsupported bridge-to item.");

        }

        #endregion
    }
}
