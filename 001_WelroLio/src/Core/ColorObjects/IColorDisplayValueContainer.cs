using System;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ColorObjects {
    /// <summary>
    /// Provides per-display values for calculations and/or rendition.
    /// </summary>
    public interface IColorDisplayValueContainer : ICloneable {
        /// <summary>
        /// CIE L*a*b* values computed assuming the display's gamma and chromaticity coordinates.
        /// </summary>
        IColorValueLab DisplayLab { get; }
        /// <summary>
        /// File specific key for the lab display value.  Not saved by palette.
        /// </summary>
        string DisplayLabKey { get; set; }
        /// <summary>
        /// Srgb equivalent of Lab based on the display.
        /// </summary>
        IColorValueRgb DisplaySrgb { get; }
        /// <summary>
        /// File specific key for the sRGB display value.  Not saved by palette.
        /// </summary>
        string DisplaySrgbKey { get; set; }
        /// <summary>
        /// Html equivalent of sRGB (various usages).
        /// </summary>
        IColorValueHtml DisplayHtml { get; }
        /// <summary>
        /// File specific key for the HTML display value.
        /// </summary>
        string DisplayHtmlKey { get; set; }
        /// <summary>
        /// Files may contain multiple RGB versions, for multiple displays generally.  This is the display specific converted representation.
        /// </summary>
        IColorValueDisplayRgb DisplayRgb { get; }
        /// <summary>
        /// File specific key for the display specific value.  Not saved by palette.
        /// </summary>
        string DisplayRgbKey { get; set; }
        /// <summary>
        /// Collection of display specific gamut information (indexed by integer index of display).
        /// </summary>
        IDisplayGamutInfoDictionary DisplayGamutInfos { get; }
        /// <summary>
        /// File specific key for the gamut information value.  Not saved by palette.
        /// </summary>
        string DisplayGamutInfoKey { get; set; }
        /// <summary>
        /// The keys in this container are file specific and are not saved by the palette.
        /// </summary>
        bool HasDisplayGamutInfoKey { get; }

        /// <summary>
        /// Out of gamut for the display. Set when display gamut info is generated.
        /// </summary>
        bool? IsOutOfGamutForDisplay { get; }

        /// <summary>
        /// Returns the container type so callers need not cast.
        /// </summary>
        new IColorDisplayValueContainer Clone();
    }
}
