namespace WelroLio.Core.Adobe
{
    /// <summary>
    /// Colour spaces of the native swatch library; the values are the ACO colour space ids.
    /// </summary>
    public enum ACColorSpace
    {
        RGB = 0,
        HSB = 1,
        CMYK = 2,
        Lab = 7,
        Grayscale = 8,
        WideCMYK = 9,
    }
}
