using System.Collections.Generic;
using System.Runtime.Serialization;
using WelroLio.Core.Bridging;

namespace WelroLio.Core.ColorObjects {
    /// <summary>
    /// Maps keys to bridge definitions. SyncRoot is exposed so callers can lock around compound
    /// operations.
    /// </summary>
    public interface IBridgeInfoDictionary : IDictionary<string, BridgeInfo>, ISerializable {
        object SyncRoot { get; }
        /// <summary>
        /// Check this before reading DefaultBridgeColor.
        /// </summary>
        bool HasDefaultBridgeColor { get; }
        IColor DefaultBridgeColor { get; }

        /// <summary>
        /// Default Bridge Color Trying to calculate If Bridge out of gamut.
        ///  If OutOfgammt is true then at least one color bridge out of range (even not default color)then bridge out of gamut and vice a verca.
        /// </summary>
        bool? IsDefaultBridgeOutOfGamut { get; }

    }

    /// <summary>
    /// Sets what a palette bridges to. None means no bridging is done.
    /// </summary>
    public enum BridgeToModes {
        None,
        BridgePalette,
        Palette,
        PaletteSet,
        Profile
    }
}
