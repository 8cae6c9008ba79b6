/*
 * Shows the credentials dialog and keeps its text within MaxMessageLength characters.
 * FormatMessage fills a format with server and realm, trimming the realm first and then the server
 * one character at a time until the result fits, and throws when the fixed text alone is too long.
 * CheckTarget and CheckCaption cut strings to the limit and turn null into empty. ShowDialog
 * builds a non-persisting dialog, logs and swallows any exception, and hands back user name and
 * password only when the result is true.
 */
using System;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.UI.Core
{
    [InjectedSingleton]
    public class CredentialsDialogShower: ICredentialsDialogShower
    {
        private const int MaxMessageLength = 100;

        private readonly ILogger _logger;

        public CredentialsDialogShower(ILogger logger)
        {
            _logger = logger;
        }

        #region Implementation of ICredentialDialogShower

        /// <summary>
        /// Matches the signature of ShowDialog, so that method can be passed where this delegate is
        /// expected.
        /// </summary>
        public delegate bool? ShowDialogDelegate(string target, string caption, string message, ref string userName, out string password);

        public string FormatMessage(string messageFormat, string responseServer, string realm)
        {
            // must be at most 100 chars total
            var formattedMessage = string.Format(messageFormat, responseServer, realm);
            // Example: "Log in to {0} ({1})" has 13 fixed characters; with a 30-character server
            // and a 70-character realm the result is 113 long, so the realm loses 13 characters
            // and the server stays whole. A null realm formats as empty and skips this loop.
            while (formattedMessage.Length > MaxMessageLength && !string.IsNullOrEmpty(realm))
            {
                realm = realm.Remove(realm.Length - 1);
                formattedMessage = string.Format(messageFormat, responseServer, realm);
            }
            while (formattedMessage.Length > MaxMessageLength && !string.IsNullOrEmpty(responseServer))
            {
                responseServer = responseServer.Remove(responseServer.Length - 1);
                formattedMessage = string.Format(messageFormat, responseServer, realm);
            }
            if (formattedMessage.Length > MaxMessageLength)
                throw new ArgumentException(string.Format("The message has a maximum length of {0} characters.", MaxMessageLength), "messageFormat");
            return formattedMessage;
        }

        public string FormatMessage(string messageFormat, string responseServer)
        {
            // must be at most 100 chars total
            var formattedMessage = string.Format(messageFormat, responseServer);
            while (formattedMessage.Length > MaxMessageLength && !string.IsNullOrEmpty(responseServer))
            {
                responseServer = responseServer.Remove(responseServer.Length - 1);
                formattedMessage = string.Format(messageFormat, responseServer);
            }
            if (formattedMessage.Length > MaxMessageLength)
                throw new ArgumentException(string.Format("The message has a maximum length of {0} characters.", MaxMessageLength), "messageFormat");
            return formattedMessage;
        }

        public string CheckTarget(string target)
        {
            // must be at most 100 chars total
            while (!string.IsNullOrEmpty(target) && target.Length > MaxMessageLength)
                target = target.Remove(target.Length - 1);
            // Keeps the first MaxMessageLength characters, so a 130-character target loses its
            // last 30.
            return target ?? string.Empty;
        }

        public string CheckCaption(string caption)
        {
            // must be at most 100 chars total
            while (!string.IsNullOrEmpty(caption) && caption.Length > MaxMessageLength)
                caption = caption.Remove(caption.Length - 1);
            return caption ?? string.Empty;
        }

        public bool? ShowDialog(string target, string caption, string message, ref string userName, out string password)
        {
            // Starts as null, so a failure while building or showing the dialog returns null to
            // the caller.
            bool? dialogResult = null;
            CredentialsDialog dialog = null;
            try
            {
                // build credential dialog with no remember/persist, gui-thread blocking.  There is no mechanism for passing the save flag to the delegate
                dialog = new CredentialsDialog(target, caption, message)
                         {
                             AlwaysDisplay = true,
                             ExcludeCertificates = true,
                             Persist = false // no mechanism for passing the save flag to the caller
                         };
                // note that show is blocking, so dialogResult is always from a valid form button result vs. this is not a modeless dialog
                dialogResult = dialog.Show(userName);
            }
            catch (Exception ex)
            {
                _logger.ErrorFormat("Got an error while showing credentials dialog:{0}{1}", Environment.NewLine, ex);
            }
            // password is an out parameter and is set on every path; on any result but true it
            // stays null and userName keeps the caller's value.
            password = null;
            // dialog is not null here, because a true result can only come from Show returning
            // normally.
            if (dialogResult == true)
            {
                userName = dialog.Name;
                password = dialog.Password;
            }
            return dialogResult;
        }
        #endregion
    }
}
