/*
 * Supplies the user name to prefill in a proxy sign-in prompt, stores the entered proxy
 * credentials on the default web proxy, and pulls the realm out of a Proxy-Authenticate header.
 * Credentials are read and written through the web proxy wrapper, and the Windows identity is the
 * fallback name when no proxy user name is set.
 */
namespace WelroLio.Core.Network
{
    using System;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Net;
    using System.Security.Principal;
    using System.Text;
    using Config;
    using Utility;

    [InjectedSingleton]
    public class NetworkCredentialsModel : INetworkCredentialsModel
    {
        private readonly IWebProxyWrapper _webProxyWrapper;
        private readonly ILogger _logger;

        public NetworkCredentialsModel(IWebProxyWrapper webProxyWrapper, ILogger logger)
        {
            _webProxyWrapper = webProxyWrapper;
            _logger = logger;
        }

        public string WindowsIdentityFull { get { return WindowsIdentity.GetCurrent().Name; } }
        public string WindowsIdentityUserName { get { return GetWindowsIdentityUserName(WindowsIdentity.GetCurrent().Name); } }

        public string GetWindowsIdentityUserName(string windowsIdentityName)
        {
            string[] parts = windowsIdentityName.Split('\\');
            if (parts.Length > 1)
            {
                return parts[1];
            }

            return parts[0]; // didn't have a backslash to split on
        }

        /// <summary>
        /// Falls back to the Windows user name when the proxy credentials are missing, are not a
        /// NetworkCredential, or have an empty user name.
        /// </summary>
        public string DefaultProxyCredentialsUserName
        {
            get
            {
                var networkCredential = _webProxyWrapper.DefaultWebProxyCredentials as NetworkCredential;
                if (networkCredential == null)
                {
                    return WindowsIdentityUserName;
                }

                string currUserName = networkCredential.UserName;
                if (string.IsNullOrEmpty(currUserName))
                {
                    return WindowsIdentityUserName;
                }

                return currUserName;
            }
        }

        /// <summary>
        /// Replaces the default proxy's credentials, so later requests through that proxy present
        /// them.
        /// </summary>
        public void SetDefaultWebProxyCredentials(string userName, string password)
        {
            var credential = new NetworkCredential(userName, password);
            _webProxyWrapper.DefaultWebProxyCredentials = credential;
        }

        private const string RealmHeaderName = "Proxy-Authenticate";

        /// <summary>
        /// Takes the text between the only pair of double quotes: Basic realm="corp" splits into
        /// three parts and gives corp. A value without quotes, one with more than one quoted value,
        /// or a missing header gives null.
        /// </summary>
        public string GetRealm(WebHeaderCollection headers)
        {
            if (!headers.AllKeys.Contains(RealmHeaderName))
            {
                LogHeaders(headers);
                return null;
            }

            string realmHeader = headers[RealmHeaderName];

            string[] parts = realmHeader.Split('\"');
            if (parts.Length != 3)
            {
                return null;
            }

            return parts[1];
        }

        /// <summary>
        /// The key and value dump is built only when debug logging is on.
        /// </summary>
        private void LogHeaders(NameValueCollection headers)
        {
            if (_logger.IsDebugEnabled)
            {
                var sb = new StringBuilder();
                sb.AppendFormat("Header [{0}] was not found, but the following keys/values were:{1}", RealmHeaderName,
                    Environment.NewLine);
                for (int i = 0; i < headers.Count; i++)
                {
                    sb.AppendFormat("{0}: {1}", headers.AllKeys[i], headers[i]);
                    if (i < headers.Count - 1)
                    {
                        sb.Append(Environment.NewLine);
                    }
                }
                _logger.Debug(sb.ToString());
            }
        }
    }
}
