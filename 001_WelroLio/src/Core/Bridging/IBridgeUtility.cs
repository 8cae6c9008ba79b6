#region Using statements

using WelroLio.Core.ColorObjects;

#endregion

namespace WelroLio.Core.Bridging
{
    #region Interface

    /// <summary>
    /// Contains utilities used when bridging a color.
    /// </summary>
    public interface IBridgeUtility
    {
        /// <summary>
        /// Tolerance and lighting spec are optional and default to null when omitted.
        /// </summary>
        void ApplyDefaultBridgeColor(IColor color, IColor bridgeColor, IDeltaETolerance deltaETolerance = null, IColorSpec lightingSpec = null);
        /// <summary>
        /// The returned generator is IDisposable; the caller owns it and must dispose it.
        /// </summary>
        IBridgeInfoGenerator CreateBridgeInfoGenerator(BridgeConditionsSet bridgeConditionsSet);
    }

    #endregion
}
