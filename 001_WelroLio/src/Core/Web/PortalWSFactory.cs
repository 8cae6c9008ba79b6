/*
 * Builds the portal web service client once and returns the same instance on every later call. The
 * binding's security mode comes from the portal address. The proxy is passed to the injection
 * container to get the IPortalWSClient wrapper.
 */
using System.Net;
using System.ServiceModel;
using WelroLio.PortalWS;
using WelroLio.Core.Config;

namespace WelroLio.Core.Web
{
    [InjectedSingleton]
    public class PortalWSFactory : IPortalWSFactory
    {
        private readonly IOptionsModel _optionsModel;
        private readonly IUrlLogic _urlLogic;

        private IPortalWSClient _portalWsClient;
        public PortalWSFactory(IOptionsModel optionsModel, IUrlLogic urlLogic)
        {
            _optionsModel = optionsModel;
            _urlLogic = urlLogic;
            Configure();
        }

        private static void Configure()
        {
            // ServicePointManager settings are process-wide, so this turns off Expect:
            // 100-continue for every HTTP request in the process.
            ServicePointManager.Expect100Continue = false;
        }

        public IPortalWSClient CreatePortalWSClient()
        {
            // The address is read only on the first call, so a later change to PortalAddress does
            // not reach the cached client.
            if (_portalWsClient == null)
            {
                var binding = new BasicHttpBinding(_urlLogic.GetDefaultSecurityModeForUrl(_optionsModel.PortalAddress));
                binding.ReaderQuotas.MaxStringContentLength = 1024000;
                binding.MaxReceivedMessageSize = 1024000L;

                var endPoint = new EndpointAddress(_optionsModel.PortalAddress);
                var client = new BackendBackendPortClient(binding, endPoint);
                _portalWsClient = InjectionContainerHolder.GetInstanceWith<IPortalWSClient, BackendBackendPort>(client);
            }
            return _portalWsClient;
        }
    }
}
