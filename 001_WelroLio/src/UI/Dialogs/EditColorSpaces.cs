/*
 * Color spaces offered when editing a color, with NotSet as zero.
 */
namespace WelroLio.UI.Dialogs
{
    public enum EditColorSpaces
    {
        NotSet = 0,
        DisplayLab,
        Srgb,
        DisplayRgb
    }
}
