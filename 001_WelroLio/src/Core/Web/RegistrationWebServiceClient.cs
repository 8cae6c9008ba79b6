/*
 * Wraps the generated registration SOAP client behind IRegistrationWebServiceClient. It forwards
 * synchronous calls and Begin/End asynchronous pairs for registering and deactivating products.
 */
using System;
using WelroLio.Core.Config;

namespace WelroLio.Core.Web
{
    [InjectedSingleton]
    public class RegistrationWebServiceClient : IRegistrationWebServiceClient
    {
        private readonly RegistrationWS.RegistrationWebServiceSoapClient _registrationSvcClientImpl;

        public RegistrationWebServiceClient(RegistrationWS.RegistrationWebServiceSoapClient registrationSvcClientImpl)
        {
            _registrationSvcClientImpl = registrationSvcClientImpl;
        }

        public string EndpointAddress
        {
            // Reports the endpoint address the SOAP client was built with, as text.
            get { return _registrationSvcClientImpl.Endpoint.Address.ToString(); }
        }

        public string RegisterProduct(string activationCode, string serialNumber, string productName)
        {
            return _registrationSvcClientImpl.RegisterProduct(activationCode, serialNumber, productName);
        }

        public IAsyncResult BeginRegisterProduct(string activationCode, string serialNumber, string productName,
                                                  AsyncCallback callback, object asyncState)
        {
            // This follows the Begin/End pattern: the callback runs when the call completes, and
            // EndRegisterProduct must be called with the returned IAsyncResult to get the response
            // or its exception.
            return _registrationSvcClientImpl.BeginRegisterProduct(activationCode, serialNumber, productName, callback, asyncState);
        }

        public string EndRegisterProduct(IAsyncResult result)
        {
            return _registrationSvcClientImpl.EndRegisterProduct(result);
        }

        /// <summary>
        /// finishAction is passed as the async state, so it can be read back from the
        /// IAsyncResult's AsyncState. Deactivation maps to the service's unregister operation.
        /// </summary>
        public IAsyncResult BeginDeactivateProduct(string serialNumber, string productName, AsyncCallback callback, Action<string> finishAction)
        {
            return _registrationSvcClientImpl.BeginUnregisterProduct(serialNumber, productName, callback, finishAction);
        }

        public string EndDeactivateProduct(IAsyncResult result)
        {
            return _registrationSvcClientImpl.EndUnregisterProduct(result);
        }

        #region Nested type: BeginRegisterProductDelegate

        /// <summary>
        /// Delegate types with the same shape as BeginRegisterProduct and EndRegisterProduct.
        /// </summary>
        public delegate IAsyncResult BeginRegisterProductDelegate(string activationCode, string serialNumber,
                                                                   string productName, AsyncCallback callback,
                                                                   object asyncState);

        #endregion

        #region Nested type: EndRegisterProductDelegate

        public delegate string EndRegisterProductDelegate(IAsyncResult result);

        #endregion

    }
}
