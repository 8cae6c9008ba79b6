using System;
using System.Collections.Generic;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ColorObjects {
    /// <summary>
    /// Abstract representation of a single color value, generally used as coordinate group within something like a color lib.
    /// </summary>
    public interface IColorValue : IAttributeContainer {
        /// <summary>
        /// Type of color space represented by this instance of a color value.
        /// </summary>
        ColorSpaces ColorSpace { get; }
        /// <summary>
        /// A key that uniquely identifies this individual color value in its containing context.
        /// </summary>
        String DefaultKey { get; set; }
        /// <summary>
        /// Whether or not a measurement device produced this color value instance, or it was computed or otherwise inferred.
        /// </summary>
        bool IsGenerated { get; }
        /// <summary>
        /// Whether or not this instance should be retained, even if a measurement device indicates it should not be.
        /// </summary>
        bool IsRetained { get; }
        /// <summary>
        /// Value in a human-readable form, appropriate for a value in a color container.
        /// </summary>
        String DisplayValue { get; }
        /// <summary>
        /// Value as represented in log files.
        /// </summary>
        String LogValue { get; }
        /// <summary>
        /// Value as represented in log files, often rounded to some sensible accuracy.
        /// </summary>
        String LogRoundedValue { get; }
        /// <summary>
        /// The names, in order, of each coordinate in this color value.
        /// </summary>
        /// <remarks>
        /// The names of the coordinates are the same as their properties.
        /// </remarks>
        String[] CoordinateNames { get; }

        /// <summary>
        /// This is the spec under which the value was measured or derived.
        /// </summary>
        IColorSpec ColorSpec { get; }
    }

    /// <summary>
    /// Values are floats from 0 to 100.
    /// </summary>
    public interface IColorValueCmyk : IColorValue {
        double Cyan { get; }
        double Magenta { get; }
        double Yellow { get; }
        double Black { get; }

        double C { get; }
        double M { get; }
        double Y { get; }
        double K { get; }

        /// <summary>
        /// Rounded value of <c>Cyan</c> for display.
        /// </summary>
        Int32 DisplayC { get; }
        /// <summary>
        /// Rounded value of <c>Magenta</c> for display.
        /// </summary>
        Int32 DisplayM { get; }
        /// <summary>
        /// Rounded value of <c>Yellow</c> for display.
        /// </summary>
        Int32 DisplayY { get; }
        /// <summary>
        /// Rounded value of <c>Black</c> for display.
        /// </summary>
        Int32 DisplayK { get; }
    }

    /// <summary>
    /// Values are floats from 0 to 100.
    /// </summary>
    public interface IColorValueCmykPlusN : IColorValueCmyk {
        /// <summary>
        /// ValueCount records how many channels beyond CMYK are used. GetColorValue reads a channel
        /// by its number.
        /// </summary>
        Int32 ValueCount { get; set; }

        String Color5Name { get; set; }
        double Color5Value { get; set; }
        Int32 DisplayColor5Value { get; }

        String Color6Name { get; set; }
        double Color6Value { get; set; }
        Int32 DisplayColor6Value { get; }

        String Color7Name { get; set; }
        double Color7Value { get; set; }
        Int32 DisplayColor7Value { get; }

        String Color8Name { get; set; }
        double Color8Value { get; set; }
        Int32 DisplayColor8Value { get; }

        /// <summary>
        /// This reads one channel by number. Use ValueCount to know how many channels are filled.
        /// </summary>
        double GetColorValue(Int32 valueNumber);
    }

    /// <summary>
    /// Values are floats from -128 to +127.
    /// </summary>
    public interface IColorValueLab : IColorValueTristimulus {
        double L { get; }
        double A { get; }
        double B { get; }
    }

    /// <summary>
    /// Values are floats from 0 to 100 and from -128 to +127.
    /// </summary>
    public interface IColorValueLch : IColorValueTristimulus {
        double L { get; }
        double C { get; }
        double H { get; }
    }

    /// <summary>
    /// Values are floats from 0 to 100 and 0 to 360.
    /// </summary>
    public interface IColorValueMunsell : IColorValue {
        double Hue { get; }
        String HueName { get; }
        double Value { get; }
        double Chroma { get; }
        /// <summary>
        /// For Munsell Book page references, which page for the hue value.
        /// </summary>
        string Page { get; }
        /// <summary>
        /// For Munsell Book page references, which row on the hue value's page.
        /// </summary>
        int Row { get; }
        /// <summary>
        /// For Munsell Book page references, which column on the hue value's page.
        /// </summary>
        int Column { get; }
        string StringValue { get; }
    }

    /// <summary>
    /// Values are byte values from 0 to 255.
    /// </summary>
    public interface IColorValueRgb : IColorValueTristimulus {
        /// <summary>
        /// Each channel is a byte, 0 to 255, so there is no fractional precision.
        /// </summary>
        byte R { get; }
        byte G { get; }
        byte B { get; }
    }

    /// <summary>
    /// Values are floats of wavelengths in nanometers.
    /// </summary>
    public interface IColorValueSpectral : IColorValue {
        bool IsEmissive { get; set; }
        int FirstWavelength { get; }
        int WavelengthIncrement { get; }
        /// <summary>
        /// Samples run from FirstWavelength in steps of WavelengthIncrement up to LastWavelength.
        /// </summary>
        double[] Reflectances { get; }
        int LastWavelength { get; }

        /// <summary>
        /// Returns the samples limited to the requested wavelength range.
        /// </summary>
        double[] GetReflectances(int firstWavelength, int lastWavelength);

        bool Equals(ColorValueSpectral other);
    }


    /// <summary>
    /// Value contains a string.
    /// </summary>
    public interface IColorValueString : IColorValue {
        String Value { get; }
    }

    /// <summary>
    /// Value contains an HTML colour string.
    /// </summary>
    public interface IColorValueHtml : IColorValueString {
    }

    /// <summary>
    /// Typed access to the common colour spaces. Check each Has property before reading its value.
    /// </summary>
    public interface IColorValueContainer {
        IEnumerable<KeyValuePair<string, IColorValue>> RetainedColorValues { get; }

        bool HasCmyk { get; }
        /// <summary>
        /// Contains either:
        /// - A single CMYK value for non-expanded CMYK (e.g., i1Pro), or;
        /// - A single CMYK value for expanded CMYK measured with a spectral instrument (e.g., i1iO).
        /// </summary>
        IColorValueCmyk Cmyk { get; }
        bool HasCmykPlusN { get; }
        /// <summary>
        /// Contains an expanded CMYK measured with an i1Pro.
        /// </summary>
        IColorValueCmykPlusN CmykPlusN { get; }

        bool HasHtml { get; }
        IColorValueHtml Html { get; }

        bool HasLab { get; }
        bool HasD50Lab { get; }
        /// <summary>
        /// The CIE L*a*b* value for the color at D50 condition.
        /// </summary>
        IColorValueLab D50Lab { get; }
        /// <summary>
        /// BestLab picks a Lab value even when no D50 Lab is stored.
        /// </summary>
        IColorValueLab BestLab { get; }

        bool HasLch { get; }
        bool HasD50Lch { get; }
        /// <summary>
        /// The CIE L*C*h value for the color at D50 condition.
        /// </summary>
        IColorValueLch D50Lch { get; }
        IColorValueLch BestLch { get; }

        bool HasMunsell { get; }
        IColorValueMunsell Munsell { get; }

        bool HasSpectral { get; }
        IColorValueSpectral BestSpectral { get; }

        /// <summary>
        /// Returns a srgb value, but also checks for sRGB.  Needed due to imports working with sRGB instead of srgb for some reason.
        /// </summary>
        bool HasSrgb { get; }
        IColorValueRgb Srgb { get; }

        /// <summary>
        /// Returns a srgb value, but also checks for sRGB.  Needed due to imports working with sRGB instead of srgb for some reason.
        /// </summary>
        bool HasRgb { get; }
        IColorValueRgb Rgb { get; }
    }

    public enum ColorLoadOperationStatuses {
        NotSet,
        NotStarted,
        Started,
        CompletedSolidsOnly,
        CompletedSolidsAndTints,
    }
}
