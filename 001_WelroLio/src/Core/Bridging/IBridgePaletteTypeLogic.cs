#region Using statements

using WelroLio.Core.ColorObjects;

#endregion

namespace WelroLio.Core.Bridging
{
    #region Interface

    /// <summary>
    /// Defines names, initial values, and type changes for a <see cref="IPalette" /> object, for both the normal and
    /// Digital Bridge pipelines.
    /// </summary>
    public interface IBridgePaletteTypeLogic
    {
        /// <summary>
        /// The flag selects between the normal and Digital Bridge pipelines. The defaults supply
        /// the origin and type to apply.
        /// </summary>
        void SetPaletteNameAndType(IPalette palette,
                                   bool isDigitalBridge,
                                   PaletteOrigins defaultPaletteOrigin,
                                   PaletteTypes defaultPaletteType);
    }

    #endregion
}
