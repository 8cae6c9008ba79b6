#region Using statements

using System.Collections.Generic;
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

        /// <summary>
        /// The item of the list that a saved bridge-to link names, or null when none matches.
        /// </summary>
        INamedBridgeItem FindBridgeItem(IEnumerable<INamedBridgeItem> bridgeToItems, string name, string objectId, ItemFileLocations fileLocation, string fileName, BridgeToModes bridgeToMode);

        /// <summary>
        /// Bridges the colour to the item under the tolerance; null when the item bridges nothing.
        /// </summary>
        BridgeColorInfo GetBridgeColorInfo(Color color, INamedBridgeItem bridgeToItem, DeltaETolerance deltaETolerance);

        /// <summary>
        /// The system profiles, sorted by colour space name and then by name.
        /// </summary>
        IList<IProfileRecord> GetSortedProfileList();

        /// <summary>
        /// Bridges the colour to the item under the tolerance and caches the result where the
        /// colour's bridge info provider looks it up.
        /// </summary>
        void GetAndApplyBridgeColorInfo(INamedBridgeItem bridgeToItem, DeltaETolerance deltaETolerance, Color color);
    }

    #endregion
}
