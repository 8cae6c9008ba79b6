/*
 * Declares PDF option enums, each with NotSet at -1 and explicit values for every member.
 */
namespace WelroLio.Core.Pdf
{
    /// <summary>
    /// Because NotSet is -1, the default of these enums is not NotSet. PdfLoadImageOptions,
    /// PdfTransparencies and PdfDrawBoxOptions default to their 0 member, and PdfFonts has no
    /// member at 0.
    /// </summary>
    public enum PdfFonts
    {
        NotSet = -1,
        Helvetica = 4,
        HelveticaBold = 5,
        HelveticaBoldOblique = 6
    }

    public enum PdfLoadImageOptions
    {
        NotSet = -1,
        NormalImageLoad = 0,
        LoadImageAndAlphaChannel = 2
    }

    public enum PdfTransparencies
    {
        NotSet = -1,
        Opaque = 0,
        Half = 50,
        Transparent = 100
    }

    public enum PdfDrawBoxOptions
    {
        NotSet = -1,
        Outline = 0,
        Fill = 1,
        FillAndOutline = 2
    }
}
