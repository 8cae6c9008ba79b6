/*
 * Border styles that combine a light or dark color with focus or no focus.
 */
namespace WelroLio.UI.Controls
{
    public enum SelectionBorderStyles
    {
        NotSet = 0,
        LightColorWithFocus,
        LightColorNoFocus,
        DarkColorWithFocus,
        DarkColorNoFocus
    }
}
