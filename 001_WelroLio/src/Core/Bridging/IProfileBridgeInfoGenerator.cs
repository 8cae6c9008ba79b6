/*
 * Extends the bridge info generator with a Configure step that takes a profile record, delta E
 * tolerance and lighting spec.
 */
#region Using statements

using WelroLio.Core.ColorObjects;

#endregion

namespace WelroLio.Core.Bridging
{
    #region Interface

    public interface IProfileBridgeInfoGenerator : IBridgeInfoGenerator
    {
        void Configure(ProfileRecord profileRecord, IDeltaETolerance deltaETolerance, IColorSpec lightingSpec);
    }

    #endregion
}
