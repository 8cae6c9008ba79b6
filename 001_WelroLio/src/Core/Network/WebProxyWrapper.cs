/*
 * Reads and replaces the process-wide WebRequest.DefaultWebProxy, its credentials, and the proxy
 * it picks for a URL.
 */
namespace WelroLio.Core.Network
{
    using System;
    using System.Net;
    using Config;

    [InjectedSingleton]
    public class WebProxyWrapper : IWebProxyWrapper
    {
        private static IWebProxy DefaultWebProxy
        {
            get { return WebRequest.DefaultWebProxy; }
            set { WebRequest.DefaultWebProxy = value; }
        }

        /// <summary>
        /// With useCurrentDefaultCredentials, the old default proxy's credentials are copied onto
        /// the new proxy before it replaces the default, so credentials entered earlier stay in
        /// use.
        /// </summary>
        public void SetDefaultWebProxy(string proxyServerUri, bool useCurrentDefaultCredentials)
        {
            var webProxy = new WebProxy(proxyServerUri);

            if (useCurrentDefaultCredentials)
            {
                webProxy.Credentials = DefaultWebProxyCredentials;
            }

            DefaultWebProxy = webProxy;
        }

        public ICredentials DefaultWebProxyCredentials
        {
            get { return DefaultWebProxy.Credentials; }
            set { DefaultWebProxy.Credentials = value; }
        }

        /// <summary>
        /// The string is parsed into a Uri; a malformed string throws UriFormatException.
        /// </summary>
        public Uri GetProxy(string destinationUrl)
        {
            return GetProxy(new Uri(destinationUrl));
        }

        public Uri GetProxy(Uri destination)
        {
            return DefaultWebProxy.GetProxy(destination);
        }
    }
}
