#region Using statements

using WelroLio.Core.ColorObjects;

#endregion

namespace WelroLio.Core.Bridging
{
    #region Interface

    /// <summary>
    /// Generates a bridged palette out of another palette. A bridged palette shares the same conditions among all colors.
    /// </summary>
    public interface IBridgePaletteGenerator
    {
        /// <summary>
        /// A palette is returned. Within that palette, every color shares the same bridge
        /// conditions.
        /// </summary>
        IPalette CreateBridgePalette(IPalette palette);
    }

    #endregion
}
