/*
 * Sends product registration and deactivation requests to the web service asynchronously, retrying
 * failed calls and reporting results through finish actions supplied by the caller. Each Begin
 * method starts the call with its matching private End method as the callback, then stores the
 * finish action and request details in a delegate holder keyed by the IAsyncResult; the End method
 * pops them back out. A failure in the begin or end step records a failure against the request
 * type and logs it. It then either restarts the same Begin method after a delay or calls the
 * finish action with a failure result. Failure counts are shared per request type, not per
 * request.
 */
using System;
using System.ServiceModel;
using WelroLio.Core.Config;
using WelroLio.Core.Network;
using WelroLio.Core.Utility;
using WelroLio.RegistrationWS;

namespace WelroLio.Core.Web
{
    [InjectedSingleton]
    public class RegistrationWebServiceModel : IRegistrationWebServiceModel
    {
        /// <summary>
        /// Allows up to three failed attempts per request type, with retries after a two-second
        /// delay. After the third failure the finish action is called with failure values.
        /// </summary>
        private const int MaxRequestRetries = 3;
        private const int MaxRequestRetryDelayMs = 2000;
        private readonly IRegistrationWebServiceClient _registrationWebServiceClient;
        private readonly IDelegateHolder<IAsyncResult,ProductRequest> _delegateHolder;
        private readonly IDelegateHelper _delegateHelper;
        private readonly IRetryCountKeeper<RegistrationWebServiceModelRequestTypes> _retryCountKeeper;
        private readonly INetworkConnVerifier _networkConnVerifier;
        private readonly ILogger _logger;

        public RegistrationWebServiceModel(IRegistrationWebServiceFactory registrationWebServiceFactory,
                                            IDelegateHolder<IAsyncResult,ProductRequest> delegateHolder,
                                            IDelegateHelper delegateHelper,
                                            IRetryCountKeeper<RegistrationWebServiceModelRequestTypes> retryCountKeeper,
                                            INetworkConnVerifier networkConnVerifier,
                                            ILogger logger)
        {
            // The client is taken from the factory once, at construction. If the factory returned
            // null, each Begin call throws inside its try and follows the retry path.
            _registrationWebServiceClient = registrationWebServiceFactory.RegistrationWebServiceClient;
            _delegateHolder = delegateHolder;
            _delegateHelper = delegateHelper;
            _retryCountKeeper = retryCountKeeper;
            _networkConnVerifier = networkConnVerifier;
            _logger = logger;
            // Sets the retry limits on the keeper before any request can use it.
            ConfigureRetryCountKeeper();
        }

        private void ConfigureRetryCountKeeper()
        {
            _retryCountKeeper.MaxRetries = MaxRequestRetries;
            _retryCountKeeper.RetryDelayMs = MaxRequestRetryDelayMs;
        }

        /// <summary>
        /// Common base so that both kinds of request fit the delegate holder's single value type.
        /// </summary>
        public class ProductRequest
        {
        }

        public class RegisterProductRequest : ProductRequest
        {
            public RegisterProductRequest(string activationCode, string serialNumber, string productName)
            {
                ActivationCode = activationCode;
                SerialNumber = serialNumber;
                ProductName = productName;
            }

            public string ActivationCode { get; private set; }
            public string SerialNumber { get; private set; }
            public string ProductName { get; private set; }

        }

        public void BeginRegisterProduct(string activationCode, string serialNumber, string productName, Action<bool, string, RegisterProductRequest> finishAction)
        {
            _logger.Info("Beginning checking registration status for activation code");
            var productRequest = new RegisterProductRequest(activationCode, serialNumber, productName);

            IAsyncResult ar;
            try
            {
                // EndRegisterProduct is the completion callback, and finishAction is passed along
                // as the async state.
                ar = _registrationWebServiceClient.BeginRegisterProduct(activationCode, serialNumber, productName, EndRegisterProduct, finishAction);
            }
            catch (Exception exc)
            {
                // The retry closure captures the original arguments, so a retry sends the same
                // request with the same finishAction.
                RetryOrFailAfterExc(RegistrationWebServiceModelRequestTypes.RegisterProduct,
                    "Error checking whether device is registered on the server",
                    exc,
                    () => BeginRegisterProduct(activationCode, serialNumber, productName, finishAction),
                    () => _delegateHelper.BeginInvoke(finishAction, false, null, productRequest));
                return;
            }
            // The entry is stored only after the Begin call returns, keyed by its IAsyncResult so
            // the callback can find the finish action and request again.
            _delegateHolder.PushDelegate(ar, finishAction, productRequest);

        }

        private void EndRegisterProduct(IAsyncResult ar)
        {
            ProductRequest productRequest;
            Action<bool,string, RegisterProductRequest> finishAction;
            // Pops the entry that BeginRegisterProduct pushed. The as cast recovers the
            // registration details needed for a retry.
            _delegateHolder.PopDelegate(ar, out finishAction, out productRequest);
            var registerProductRequest = productRequest as RegisterProductRequest;

            string regEncryptedResponse;
            // A false result means the retry or failure path has already been taken, so nothing
            // more happens here.
            if (!TryEndRegisterProduct(ar, finishAction, registerProductRequest, out regEncryptedResponse))
            {
                return;
            }

            // A success clears the failure count for all registration requests.
            _retryCountKeeper.RecordSuccess(RegistrationWebServiceModelRequestTypes.RegisterProduct);
            _logger.Info("Successfully checked whether app is registered on the server.");
            // Callers receive true, the service's response string and the original request.
            _delegateHelper.BeginInvoke(finishAction, true, regEncryptedResponse, registerProductRequest);
        }

        private bool TryEndRegisterProduct(IAsyncResult ar, Action<bool, string, RegisterProductRequest> finishAction, RegisterProductRequest registerProductRequest, out string regEncryptedResponse)
        {
            regEncryptedResponse = null;
            try
            {
                regEncryptedResponse = _registrationWebServiceClient.EndRegisterProduct(ar);
            }
            catch (Exception exc)
            {
                RetryOrFailAfterExc(RegistrationWebServiceModelRequestTypes.RegisterProduct,
                    "Got an exception while calling end method EndRegisterProduct of web service client wrapper",
                    exc,
                    () => BeginRegisterProduct(registerProductRequest.ActivationCode, registerProductRequest.SerialNumber, registerProductRequest.ProductName, finishAction),
                    () => _delegateHelper.BeginInvoke(finishAction, false, null, registerProductRequest));
                return false;
            }
            return true;
        }

        public void BeginDeactivateProduct(string activationCode, string productName, Action<string> finishAction)
        {
            _logger.Info("Beginning deactivation activation code");
            // The request object is kept so that a failed end step can resend the same values.
            var deactivateProductRequest = new DeactivateProductRequest(activationCode, productName);
            
            IAsyncResult ar;
            try
            {
                // activationCode is passed in the client's serialNumber position.
                ar = _registrationWebServiceClient.BeginDeactivateProduct(activationCode, productName, EndDeactivateProduct, finishAction);
            }
            catch (Exception exc)
            {
                RetryOrFailAfterExc(RegistrationWebServiceModelRequestTypes.DeactivateProduct,
                    "Error deactivating product on the server",
                    exc,
                    () => BeginDeactivateProduct(activationCode, productName, finishAction),
                    () => _delegateHelper.BeginInvoke(finishAction, (string)null));
                return;
            }
            _delegateHolder.PushDelegate(ar, finishAction,deactivateProductRequest);
        }

        public class DeactivateProductRequest : ProductRequest
        {
            public DeactivateProductRequest(string activationCode, string productName)
            {
                ActivationCode = activationCode;
                ProductName = productName;
            }

            public string ActivationCode { get; private set; }
            public string ProductName { get; private set; }
        }

        private void EndDeactivateProduct(IAsyncResult ar)
        {
            ProductRequest productRequest;
            Action<string> finishAction;
            // Pops the finish action and request that BeginDeactivateProduct pushed under this
            // IAsyncResult.
            _delegateHolder.PopDelegate(ar, out finishAction,out productRequest);
            var deactivateProductRequest = productRequest as DeactivateProductRequest;

            string deactivateResponse;
            if (!TryEndDeactivateProduct(ar, finishAction, deactivateProductRequest, out deactivateResponse))
            {
                return;
            }

            _retryCountKeeper.RecordSuccess(RegistrationWebServiceModelRequestTypes.DeactivateProduct);
            _logger.Info("Deactivation call to web service was successful");
            // Callers receive the service's response string; after all retries fail they receive
            // null instead.
            _delegateHelper.BeginInvoke(finishAction, deactivateResponse);

        }

        private bool TryEndDeactivateProduct(IAsyncResult ar, Action<string> finishAction, DeactivateProductRequest deactivateProductRequest, out string deactivateResponse)
        {
            deactivateResponse = null;
            try
            {
                deactivateResponse = _registrationWebServiceClient.EndDeactivateProduct(ar);
            }
            catch (Exception exc)
            {
                RetryOrFailAfterExc(RegistrationWebServiceModelRequestTypes.DeactivateProduct,
                    "Got an exception while calling end method EndDeactivateProduct of web service client wrapper",
                    exc,
                    () => BeginDeactivateProduct(deactivateProductRequest.ActivationCode, deactivateProductRequest.ProductName, finishAction),
                    () => _delegateHelper.BeginInvoke(finishAction, (string)null));
                return false;
            }
            return true;
        }

        private void RetryOrFailAfterExc(RegistrationWebServiceModelRequestTypes retryKey, string unlocalizedErrorMessage, Exception exc, Action retryAction, Action failAction)
        {
            int failedAttempts;
            // The boolean that RecordFailure returns is not used here, because RetryOrFail reads
            // the same count again to decide.
            _retryCountKeeper.RecordFailure(retryKey, out failedAttempts);
            // Example: on the second failure of a deactivation, the log reads "Error deactivating
            // product on the server (attempt #2):" followed by a newline and the exception.
            _logger.ErrorFormat("{0}:{1}{2}", String.Format(unlocalizedErrorMessage + " (attempt #{0})", failedAttempts), Environment.NewLine, exc);
            // The network verifier is reset before the decision to retry or fail.
            _networkConnVerifier.ResetVerification();
            // With the limit of 3, attempts 1 and 2 schedule a retry after 2000 ms. Attempt 3
            // resets the count to zero and calls the failure action.
            _retryCountKeeper.RetryOrFail(retryKey, retryAction, failAction);
        }
    }
}
