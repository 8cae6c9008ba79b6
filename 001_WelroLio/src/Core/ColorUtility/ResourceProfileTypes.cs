/*
 * Keys for the bundled resource profiles, by kind, that the profile path and profile utilities
 * look up.
 */
namespace WelroLio.Core.ColorUtility
{
    public enum ResourceProfileTypes
    {
        NotSet = 0,
        Cmyk = 1,
        Grayscale = 2,
        Lab = 3,
        Rgb = 4
    }
}
