/*
 * Color space identifiers numbered in order from XYZ at zero, so Lch is sixteen and Unknown
 * seventeen.
 */
namespace WelroLio.Core.Interop
{
    public enum XRColorSpaces
    {
        XYZ = 0,
        Lab,
        Luv,
        Ycb,
        Yxy,
        Rgb,
        Gray,
        Hsv,
        Hls,
        Cmyk,
        Cmy,
        Spectral,
        FiveColor,
        SixColor,
        SevenColor,
        EightColor,
        Lch,
        Unknown
    }
}
