/*
 * Names the update check mechanisms, with NotSet as the zero default.
 */
namespace WelroLio.Core.Update
{
    public enum UpdateCheckModes
    {
        NotSet = 0,
        WebService,
        Xml,
        LaunchUrl,
    }
}
