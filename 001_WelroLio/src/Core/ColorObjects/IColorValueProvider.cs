/*
 * Tells which color values a color holds, with Has flags paired with getters for CMYK, HTML, Lab,
 * LCh, Munsell, spectral and sRGB, plus Best getters for display RGB, Lab, LCh and spectral.
 */
using System.Collections.Generic;

namespace WelroLio.Core.ColorObjects
{
    public interface IColorValueProvider
    {
        bool HasValues { get; }
        IEnumerable<KeyValuePair<string, IColorValue>> RetainedColorValues { get; }

        bool HasCmyk { get; }
        ColorValueCmyk Cmyk { get; }

        /// <summary>
        /// BestDisplayRgb is the only getter here without a Has flag of its own, so callers cannot
        /// check for it first.
        /// </summary>
        ColorValueDisplayRgb BestDisplayRgb { get; }

        bool HasHtml { get; } 
        ColorValueHtml Html { get; }

        bool HasLab { get; }
        bool HasD50Lab { get; }
        ColorValueLab D50Lab { get; }
        ColorValueLab BestLab { get; }

        bool HasLch { get; }
        ColorValueLch BestLch { get; }

        bool HasMunsell { get; }
        ColorValueMunsell Munsell { get; }

        bool HasSpectral { get; }
        ColorValueSpectral BestSpectral { get; }

        bool HasSrgb { get; }
        ColorValueRgb Srgb { get;  }
    }
}
