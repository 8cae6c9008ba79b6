namespace WelroLio.Core.ColorObjects {
    /// <summary>
    /// Multiple RGB values may be supplied in a color file, indexed by zero-based display index.
    /// </summary>
    public interface IColorValueDisplayRgb : IColorValueRgb {
        /// <summary>
        /// The display index is zero-based.
        /// </summary>
        int DisplayIndex { get; }
    }
}
