/*
 * Menu item states (enabled, disabled or hidden), with NotSet as zero.
 */
namespace WelroLio.UI.Controls
{
    public enum MenuItemStates
    {
        NotSet = 0,
        Enabled,
        Disabled,
        Hidden
    }
}
