/*
 * Formats credential prompt messages, checks target and caption strings, and shows a credentials
 * dialog. That dialog takes the user name by reference and returns the password through an out
 * parameter.
 */
namespace WelroLio.UI.Core
{
    public interface ICredentialsDialogShower
    {
        string FormatMessage(string messageFormat, string responseServer, string realm);
        string FormatMessage(string messageFormat, string responseServer);
        string CheckTarget(string target);
        string CheckCaption(string caption);
        bool? ShowDialog(string target, string caption, string message, ref string userName, out string password);
    }
}
