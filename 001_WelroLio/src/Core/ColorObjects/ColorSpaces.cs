namespace WelroLio.Core.ColorObjects {
    /// <summary>
    /// Color spaces a color value can be expressed in.
    /// </summary>
    public enum ColorSpaces {
        /// <summary>
        /// NotSet is the default value of the enum.
        /// </summary>
        NotSet,
        AdobeRgb,
        Cmyk,
        CmykPlusN,
        Html,
        Lab,
        Lch,
        Munsell,
        /// <summary>
        /// Rgb and sRgb are separate members, so a value of one is not found by looking up the
        /// other.
        /// </summary>
        Rgb,
        Spectral,
        sRgb,
        Xyz,
    }
}
