/*
 * Declares a credentials prompt contract: message formatting from a format string and server, with
 * or without a realm, plus checks on the target and caption strings.
 */
using System;

namespace WelroLio.Core.UI
{
    public interface ICredentialsDialogShower
    {
        string FormatMessage(string messageFormat, string responseServer, string realm);
        string FormatMessage(string messageFormat, string responseServer);
        string CheckTarget(string target);
        string CheckCaption(string caption);
        /// <summary>
        /// userName is passed by ref, so the caller's value goes in and can come back changed;
        /// password is returned only as an out value.
        /// </summary>
        Nullable<bool> ShowDialog(string target, string caption, string message, ref string userName, out string password);
    }
}
