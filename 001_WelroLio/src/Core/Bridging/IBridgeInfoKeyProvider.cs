#region Using statements

using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;

#endregion

namespace WelroLio.Core.Bridging
{
    #region Interface

    /// <summary>
    /// Genenerates keys used to identify specific <see cref="BridgeInfo" /> objects.
    /// </summary>
    public interface IBridgeInfoKeyProvider
    {
        /// <summary>
        /// A key can come from a whole condition set or from a bridge item plus tolerance and
        /// lighting spec.
        /// </summary>
        string GenerateKey(BridgeConditionsSet bridgeConditions);
        string GenerateKey(INamedBridgeItem bridgeToItem, IDeltaETolerance deltaETolerance, IColorSpec lightingSpec);
    }

    #endregion
}
