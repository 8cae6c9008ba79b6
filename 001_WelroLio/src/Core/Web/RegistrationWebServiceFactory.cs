/*
 * Builds the registration SOAP client lazily on first access and keeps it for later calls. The
 * endpoint comes from the options model's activation URL and the security mode from the URL logic.
 * The wrapper is obtained from the injection container around the new SOAP client.
 */
using WelroLio.Core.Config;
using WelroLio.RegistrationWS;
using System;
using System.ServiceModel;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Web
{
    [InjectedSingleton]
    public class RegistrationWebServiceFactory : IRegistrationWebServiceFactory
    {
        private readonly IOptionsModel _optionsModel;
        private readonly IUrlLogic _urlLogic;
        private readonly ILogger _logger;
        private readonly IInjectionContainer _injectionContainer;

        private IRegistrationWebServiceClient _registrationWebServiceClient;

        public RegistrationWebServiceFactory(IOptionsModel optionsModel,
                                              IUrlLogic urlLogic,
                                              ILogger logger,
                                              IInjectionContainer injectionContainer)
        {
            _optionsModel = optionsModel;
            _urlLogic = urlLogic;
            _logger = logger;
            _injectionContainer = injectionContainer;
        }

        public IRegistrationWebServiceClient RegistrationWebServiceClient
        {
            get
            {
                // Creation happens only once. While it keeps failing the field stays null, so each
                // access tries again.
                if (_registrationWebServiceClient == null)
                {
                    _logger.Debug("Creating registration service SOAP client");

                    try
                    {
                        string activationUrl = _optionsModel.ActivationUrl;
                        // The security mode is chosen for this exact URL. Because the client is
                        // cached, a changed ActivationUrl takes effect only in a client built
                        // later.
                        var binding = new BasicHttpBinding(_urlLogic.GetDefaultSecurityModeForUrl(activationUrl));
                        var endpointAddress = new EndpointAddress(activationUrl);
                        var impl = new RegistrationWebServiceSoapClient(binding, endpointAddress);
                        // The cast requires the injected container to implement
                        // IInjectionContainerImplementation, whose GetInstance receives the
                        // interface type, the SOAP client type and the new instance.
                        _registrationWebServiceClient = ((IInjectionContainerImplementation)_injectionContainer).GetInstance<IRegistrationWebServiceClient, RegistrationWebServiceSoapClient>(impl);
                    }
                    catch (InvalidOperationException e)
                    {
                        // Only InvalidOperationException is caught and logged, after which the
                        // getter returns null.
                        _logger.ErrorFormat("Got an error initializing registration service SOAP client:{0}{1}", Environment.NewLine, e);
                    }
                }

                return _registrationWebServiceClient;
            }
        }
    }
}
