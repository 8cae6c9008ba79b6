/*
 * Declares the base contract for native wrappers, which is a pointer plus IDisposable. It also
 * defines the enums that describe spectral range, status, measurement, observer, illuminant, color
 * space and chromatic adaptation.
 */
using System;

namespace WelroLio.Core.Interop
{
    public interface IXRBase : IDisposable
    {
        IntPtr Pointer { get; }
    }
    
    public enum XRSpectralChannelRange
    {
        Range0To1,
        Range0To100
    }

    /// <summary>
    /// Status codes of the native engine; 0 is success.
    /// </summary>
    public enum XRStatus
    {
        Success = 0
    }

    /// <summary>
    /// Unknown is -1, so default(XRMeasurementType) is Emissive, not Unknown. The same holds for
    /// XRIlluminantType, whose default is Custom, and for XRChromaticAdaption, whose default is
    /// None.
    /// </summary>
    public enum XRMeasurementType
    {
        Unknown = -1,
        Emissive = 0,
        Reflective = 1
    }

    public enum XRObserverType
    {
        Two = 0,
        Ten = 1,
        CIE2006 = 2
    }

    public enum XRIlluminantType
    {
        Unknown = -1,
        Custom = 0,
        D50 = 1,
        D55 = 2,
        D65 = 3,
        D75 = 4,
        Daylight = 5,
        Tungsten = 6,
        A = 7,
        StudioTungsten = 8,
        E = 9, // Equal flux
        F1 = 10,
        F2 = 11,
        F3 = 12,
        F7 = 13,
        F8 = 14,
        F9 = 15,
        F10 = 16,
        F11 = 17,
        F12 = 18,
    }

    /// <summary>
    /// Values run from 0 to 18 without gaps, with Unknown last rather than negative, so the default
    /// value is XYZ.
    /// </summary>
    public enum XRColorSpace
    {
        XYZ = 0,
        Lab = 1,
        Luv = 2,
        Ycb = 3,
        Yxy = 4,
        Rgb = 5,
        Gray = 6,
        Hsv = 7,
        Hls = 8,
        Cmyk = 9,
        Cmy = 10,
        Html = 11,
        Spectral = 12,
        FiveColor = 13,
        SixColor = 14,
        SevenColor = 15,
        EightColor = 16,
        Lch = 17,
        Unknown = 18
    }

    public enum XRChromaticAdaption
    {
        Unknown = -1,
        None = 0,
        Scale = 1,
        Bradford = 2,
        Sharp = 3,
        CMCCAT2000 = 4,
        CCAT02 = 5
    }
}
