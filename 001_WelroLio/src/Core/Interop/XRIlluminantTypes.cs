/*
 * Illuminant identifiers with Unknown at minus one, so D50 is zero and the default value, and
 * Custom is eighteen.
 */
namespace WelroLio.Core.Interop
{
    public enum XRIlluminantTypes
    {
        Unknown = -1,
        D50,
        D55,
        D65,
        D75,
        Daylight,
        Tungsten,
        A,
        StudioTungsten,
        E,
        F1,
        F2,
        F3,
        F7,
        F8,
        F9,
        F10,
        F11,
        F12,
        Custom,
    }
}
