/*
 * Makes the default web proxy agree with the proxy the user's PAC script picks for a destination
 * URL. CheckProxyConfigurationForUrl stops when no script URL is set, asks the PAC parser for the
 * script's proxy list and splits it. It then replaces the default proxy with the first entry,
 * unless the current proxy for that URL is already in the list. Each failure is logged and leaves
 * the proxy unchanged.
 */
namespace WelroLio.Core.Network
{
    using System.Collections.Generic;
    using System.Linq;
    using Config;
    using Utility;

    [InjectedSingleton]
    public class ProxyServerModel : IProxyServerModel
    {
        private readonly IProxyPacParser _proxyPacParser;
        private readonly IWebProxyWrapper _webProxyWrapper;
        private readonly ILogger _logger;

        public ProxyServerModel(IProxyPacParser proxyPacParser,
            IWebProxyWrapper webProxyWrapper,
            ILogger logger)
        {
            _proxyPacParser = proxyPacParser;
            _webProxyWrapper = webProxyWrapper;
            _logger = logger;
        }

        public void CheckProxyConfigurationForUrl(string destinationUrl)
        {
            string pacUri;
            if (!_proxyPacParser.ShouldUseProxyPacFile(out pacUri))
            {
                _logger.InfoFormat("No proxy pac file found to use, or is not necessary to reach [{0}].", destinationUrl);
                return;
            }

            List<string> configuredProxyServerList = GetProxyServerListFromPacFile(destinationUrl, pacUri);
            if (configuredProxyServerList == null)
            {
                return;
            }

            SetDefaultWebProxyFromServerList(destinationUrl, configuredProxyServerList);
        }

        /// <summary>
        /// Returns null when no list can be used: either the script lookup failed or the returned
        /// text held no entries.
        /// </summary>
        private List<string> GetProxyServerListFromPacFile(string destinationUrl, string pacUri)
        {
            string configuredProxyServerUris = _proxyPacParser.GetProxyListForUrlUsingPac(destinationUrl, pacUri);
            if (configuredProxyServerUris == null)
            {
                _logger.ErrorFormat("Unable to set default web proxy because could not determine proxy address for [{0}] using pac file [{1}].",
                    destinationUrl, pacUri);
                return null;
            }

            List<string> configuredProxyServerList = GetConfiguredProxyServerList(configuredProxyServerUris);
            if (configuredProxyServerList.Count == 0)
            {
                _logger.ErrorFormat("Unable to parse proxy pac list [{0}] from file [{1}].",
                    configuredProxyServerUris, pacUri);
                return null;
            }
            return configuredProxyServerList;
        }

        /// <summary>
        /// For example, "proxy1:8080; proxy2:8080" gives proxy1:8080 and proxy2:8080; runs of
        /// separators produce no empty entries.
        /// </summary>
        private static List<string> GetConfiguredProxyServerList(string configuredProxyServerUris)
        {
            string[] parts = configuredProxyServerUris.Split(new[] { ';', ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
            return parts.ToList();
        }

        private void SetDefaultWebProxyFromServerList(string destinationUrl, List<string> configuredProxyServerList)
        {
            System.Uri currentProxyUri = _webProxyWrapper.GetProxy(destinationUrl);
            string currentProxyServerUri = currentProxyUri == null ? null : currentProxyUri.Authority;
            if (!configuredProxyServerList.Contains(currentProxyServerUri))
            {
                string firstConfiguredProxyServerUri = configuredProxyServerList[0];
                _logger.InfoFormat("Setting default web proxy to [{0}] (instead of the current [{1}]).",
                    firstConfiguredProxyServerUri, currentProxyServerUri);
                _webProxyWrapper.SetDefaultWebProxy(firstConfiguredProxyServerUri, useCurrentDefaultCredentials: true);
            }
            else
            {
                _logger.DebugFormat("Default web proxy is already set correctly to [{0}].", currentProxyServerUri);
            }
        }
    }
}
