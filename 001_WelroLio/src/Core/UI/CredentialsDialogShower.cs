/*
 * Trims user-facing text for a credentials dialog and shows that dialog, handing back the name and
 * password the user entered. The two FormatMessage overloads, CheckTarget and CheckCaption cap
 * strings at 100 characters by dropping trailing characters one at a time. ShowDialog builds a
 * CredentialsDialog, logs any exception instead of rethrowing it, and copies the credentials out
 * only when the result is true.
 */
using System;
using System.Reflection;
using WelroLio.Core.Config;
using log4net;

namespace WelroLio.Core.UI
{
    [InjectedSingleton]
    public class CredentialsDialogShower : ICredentialsDialogShower
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;

        /// <summary>
        /// Shortens the realm first and then the server, re-formatting after each removed character
        /// until the whole message is at most 100 characters. If both are empty and the message is
        /// still too long, the format text itself is too long, so an ArgumentException names
        /// messageFormat. Example: format text of 20 characters with a 30-character server and a
        /// 60-character realm gives 110, so the realm loses 10 characters to reach 100.
        /// </summary>
        public string FormatMessage(string messageFormat, string responseServer, string realm)
        {
            string formattedMessage = String.Format(messageFormat, responseServer, realm);
            // Do not want to pass a server name and realm that when put in a message make the message too long.
            while (formattedMessage.Length > 100 && !String.IsNullOrEmpty(realm))
            {
                realm = realm.Remove(realm.Length - 1);
                formattedMessage = String.Format(messageFormat, responseServer, realm);
            }
            while ((formattedMessage.Length > 100) && !String.IsNullOrEmpty(responseServer))
            {
                responseServer = responseServer.Remove(responseServer.Length - 1);
                formattedMessage = String.Format(messageFormat, responseServer, realm);
            }
            if (formattedMessage.Length > 100)
            {
                throw new ArgumentException(String.Format("The message has a maximum length of {0} characters.", 100), "messageFormat");
            }
            return formattedMessage;
        }

        public string FormatMessage(string messageFormat, string responseServer)
        {
            string formattedMessage = String.Format(messageFormat, responseServer);
            // Do not want to pass a server name that when put in a message makes the message too long.
            while ((formattedMessage.Length > 100) && !String.IsNullOrEmpty(responseServer))
            {
                responseServer = responseServer.Remove(responseServer.Length - 1);
                formattedMessage = String.Format(messageFormat, responseServer);
            }
            if (formattedMessage.Length > 100)
            {
                throw new ArgumentException(String.Format("The message has a maximum length of {0} characters.", 100), "messageFormat");
            }
            return formattedMessage;
        }

        /// <summary>
        /// Cuts the target to its first 100 characters and turns null into an empty string;
        /// CheckCaption applies the same rule to the caption.
        /// </summary>
        public string CheckTarget(string target)
        {
            while (!String.IsNullOrEmpty(target) && (target.Length > 100))
            {
                target = target.Remove(target.Length - 1);
            }
            return target ?? String.Empty;
        }

        public string CheckCaption(string caption)
        {
            while (!String.IsNullOrEmpty(caption) && (caption.Length > 100))
            {
                caption = caption.Remove(caption.Length - 1);
            }
            return caption ?? String.Empty;
        }

        public delegate bool? ShowDialogDelegate(string target, string caption, string message, ref string userName, out string password);

        public bool? ShowDialog(string target, string caption, string message, ref string userName, out string password)
        {
            // Stays null if building or showing the dialog throws, so the caller gets null and a
            // null password rather than an exception.
            bool? showDialogResult = null;
            CredentialsDialog credentialsDialog = null;
            try
            {
                credentialsDialog = new CredentialsDialog(target, caption, message)
                                        {
                                            AlwaysDisplay = true,
                                            ExcludeCertificates = true,
                                            Persist = false
                                        };
                showDialogResult = credentialsDialog.Show(userName);
            }
            catch (Exception ex)
            {
                if (IsLogErrorEnabled)
                {
                    Log.ErrorFormat("Got an error while showing credentials dialog:{0}{1}", Environment.NewLine, ex);
                }
            }
            // The out parameter must be assigned on every path, so it starts as null. Both it and
            // userName change only when the dialog returns true.
            password = null;
            if ((showDialogResult == true) && showDialogResult.HasValue)
            {
                userName = credentialsDialog.Name;
                password = credentialsDialog.Password;
            }
            return showDialogResult;
        }
    }
}
