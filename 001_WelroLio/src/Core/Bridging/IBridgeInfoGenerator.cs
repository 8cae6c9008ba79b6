#region Using statements

using System;
using WelroLio.Core.ColorObjects;

#endregion

namespace WelroLio.Core.Bridging
{
    #region Interface

    /// <summary>
    /// Calculates gamut status and default bridge color for a particular color within certain gamut conditions.
    /// </summary>
    public interface IBridgeInfoGenerator : IDisposable
    {
        /// <summary>
        /// The second method also takes a bridge color key. Generators are IDisposable, so callers
        /// must dispose them.
        /// </summary>
        BridgeInfo GenerateBridgeInfo(IColor color);
        BridgeInfo GenerateAndAddBridgeInfo(IColor color, string bridgeColorKey);
    }

    #endregion
}
