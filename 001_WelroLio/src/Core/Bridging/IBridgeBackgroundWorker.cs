#region Using statements

using WelroLio.Core.ColorObjects;
using WelroLio.Core.TaskProcessing;

#endregion

namespace WelroLio.Core.Bridging
{
    #region Interface

    /// <summary>
    /// Contains methods to apply bridging to a palette in the background. Bridging can re-use objects already bridged
    /// rather than re-process them.
    /// </summary>
    public interface IBridgeBackgroundWorker : IPaletteBackgroundWorkerBase
    {
        /// <summary>
        /// The shorter overload omits the flag. The longer one also says whether display values
        /// should always be checked.
        /// </summary>
        void Configure(BridgeConditionsSet bridgeConditions, DisplayGamutConditionsSet displayGamutConditions);
        void Configure(BridgeConditionsSet bridgeConditions, DisplayGamutConditionsSet displayGamutConditions, bool shouldAlwaysCheckForDisplayValues);
    }

    #endregion
}
