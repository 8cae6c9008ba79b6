/*
 * Help link sets named Create and Design, with NotSet as zero.
 */
namespace WelroLio.UI.Dialogs
{
    public enum HelpLinkSetTypes
    {
        NotSet = 0,
        Create,
        Design
    }
}
