#region Using statements

using System.Collections.Generic;
using WelroLio.Core.ColorObjects;

#endregion

namespace WelroLio.Core.Bridging
{
    #region Interface

    /// <summary>
    /// Determines if a color is in or out of gamut when bridged under certain conditions.
    /// </summary>
    public interface IBridgeGamutUtility
    {
        /// <summary>
        /// Determines whether the bridge color is out of gamut for the specified color.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <param name="bridgeColor">Color of the bridge.</param>
        /// <param name="deltaETolerance">The delta e tolerance.</param>
        /// <param name="lightingSpec">The lighting spec.</param>
        /// <returns>
        ///   <c>true</c> if the bridge color is out of gamut; otherwise, <c>false</c>.
        /// </returns>
        bool IsBridgeColorOutOfGamut(IColor color, IColor bridgeColor, IDeltaETolerance deltaETolerance, IColorSpec lightingSpec);

        /// <summary>
        /// Determines whether the bridge color is out of gamut for the specified color.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <param name="bridgeColor">Color of the bridge.</param>
        /// <param name="bridgeConditionsSet">The bridge condition set.</param>
        /// <returns>
        ///   <c>true</c> if the bridge color is out of gamut; otherwise, <c>false</c>.
        /// </returns>
        bool IsBridgeColorOutOfGamut(IColor color, IColor bridgeColor, BridgeConditionsSet bridgeConditionsSet);

        /// <summary>
        /// This returns nothing, so any out-of-gamut result must be written onto the listed colors
        /// themselves.
        /// </summary>
        void SetIsBridgeColorOutOfGamut(IList<IColor> colors, BridgeGamutConditionsSet bridgeGamutConditionsSet);
    }

    #endregion
}
