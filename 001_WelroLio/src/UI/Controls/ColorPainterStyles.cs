/*
 * Names the available color painter styles, with NotSet as the zero default.
 */
namespace WelroLio.UI.Controls
{
    public enum ColorPainterStyles
    {
        NotSet = 0,
        Standard,
        Zenvira
    }
}
