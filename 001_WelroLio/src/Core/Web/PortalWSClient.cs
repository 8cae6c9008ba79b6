/*
 * Forwards each portal call unchanged to the injected service proxy and returns its result.
 * CheckUpdatesAvailable maps to the proxy's CheckUpdates. No call adds error handling, so service
 * exceptions reach the caller.
 */
using WelroLio.PortalWS;
using WelroLio.Core.Config;

namespace WelroLio.Core.Web
{
    [InjectedSingleton]
    public class PortalWSClient : IPortalWSClient
    {
        private readonly BackendBackendPort _client;

        public PortalWSClient(BackendBackendPort client)
        {
            _client = client;
        }

        public string SemanticSearch(string searchTerm)
        {
            return _client.SemanticSearch(searchTerm);
        }

        public int UploadPalette(string cxfData, string emailAddresses, string emailMessage, bool isPrivate, string username, string password)
        {
            return _client.UploadPalette(cxfData, emailAddresses, emailMessage, isPrivate, username, password);
        }

        public bool CheckUpdatesAvailable(string appLevel, string appVersion)
        {
            return _client.CheckUpdates(appLevel, appVersion);
        }
    }
}
