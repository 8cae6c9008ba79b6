/*
 * Checks that a configured URL can be fetched and runs every queued callback when that check ends.
 * BeginVerifyConnection queues a caller's callback under _syncRoot and starts a request only when
 * none is running. BeginVerification first lets the proxy model adjust the default proxy from a
 * PAC file, then fetches the URL asynchronously. EndVerification either hands a failure to
 * HandleWebException, which may prompt for proxy credentials or turn off Expect100Continue and
 * start a new request, or records the outcome, clears the queue and dispatches the callbacks
 * through the delegate helper. VerifyConnection wraps the same path in a blocking wait.
 */
namespace WelroLio.Core.Network
{
    using System;
    using System.Net;
    using System.Threading;
    using Config;
    using Utility;
    using Properties;
    using WelroLio.UI.Core;

    [InjectedSingleton]
    public class NetworkConnVerifier : INetworkConnVerifier
    {
        public const string UrlToVerify = "https://www.google.com";
        /// <summary>
        /// Verified is kept until ResetVerification, so later callers are answered without a new
        /// request; a failed check goes back to NotVerified, so the next caller starts a fresh
        /// request.
        /// </summary>
        private enum VerificationStatuses
        {
            NotVerified,
            Verifying,
            Verified
        }

        private readonly INetworkFactory _networkFactory;
        private readonly INetworkCredentialsModel _networkCredentialsModel;
        private readonly ICredentialsDialogShower _credentialsDialogShower;
        private readonly IProxyServerModel _proxyServerModel;
        private readonly IDelegateHelper _delegateHelper;
        private readonly ILogger _logger;
        private readonly IOptionsModel _optionsModel;
        /// <summary>
        /// True when any caller waiting on the current check allowed a credentials prompt; the
        /// callers' values are OR-ed together, and the flag is cleared when the check ends.
        /// </summary>
        private bool _allowShowingSignInPrompt;
        /// <summary>
        /// Guards the status, the callback list and the prompt flag, which are shared between
        /// callers and the request completion callback.
        /// </summary>
        private readonly object _syncRoot = new object();

        public NetworkConnVerifier(INetworkFactory networkFactory,
            INetworkCredentialsModel networkCredentialsModel,
            ICredentialsDialogShower credentialsDialogShower,
            IProxyServerModel proxyServerModel,
            IDelegateHelper delegateHelper,
            ILogger logger,
            IOptionsModel optionsModel)
        {
            _optionsModel = optionsModel;
            _networkFactory = networkFactory;
            _networkCredentialsModel = networkCredentialsModel;
            _credentialsDialogShower = credentialsDialogShower;
            _proxyServerModel = proxyServerModel;
            _delegateHelper = delegateHelper;
            _logger = logger;
            VerificationStatus = VerificationStatuses.NotVerified;
        }

        private VerificationStatuses VerificationStatus { get; set; }
        public bool IsVerifying { get { return VerificationStatus == VerificationStatuses.Verifying; } }

        /// <summary>
        /// Multicast list of the callbacks waiting for the running check; EndVerification takes it
        /// and clears it in one locked step, so each queued callback runs once per finished check.
        /// </summary>
        private event Action FinishedVerification;

        /// <summary>
        /// Handles three cases: the first caller starts a request, callers arriving during a check
        /// join the queue, and callers arriving after a success have their callback dispatched at
        /// once. The lock covers only the switch, and the immediate dispatch happens after the lock
        /// is released.
        /// </summary>
        public void BeginVerifyConnection(Action finishAction, bool allowShowingSignInPrompt = true)
        {
            bool invokeImmediately = false;
            lock (_syncRoot)
            switch (VerificationStatus)
            {
                case VerificationStatuses.NotVerified:
                    AddFinishAction(finishAction, allowShowingSignInPrompt);
                    BeginVerification();
                    break;
                case VerificationStatuses.Verifying:
                    AddFinishAction(finishAction, allowShowingSignInPrompt);
                    break;
                case VerificationStatuses.Verified:
                    invokeImmediately = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            if (invokeImmediately)
            {
                _delegateHelper.BeginInvoke(finishAction);
            }
        }

        private void AddFinishAction(Action finishAction, bool allowShowingSignInPrompt)
        {
            FinishedVerification += finishAction;
            // For example, if one caller passes false and another passes true during the same
            // check, the flag ends up true, so a 407 can still bring up the prompt.
            _allowShowingSignInPrompt = _allowShowingSignInPrompt || allowShowingSignInPrompt;
        }

        private void BeginVerification()
        {
            var urlToVerify = _optionsModel.ConnectionCheckUrl;
            _logger.InfoFormat("Starting network connection verification of [{0}] ...", urlToVerify);
            // The status is set before the request starts, so a caller arriving in the meantime
            // joins the queue instead of starting a second request.
            VerificationStatus = VerificationStatuses.Verifying;
            // Runs before the request is created, so any default proxy chosen from a PAC file is
            // already in place for this request.
            _proxyServerModel.CheckProxyConfigurationForUrl(urlToVerify);

            IWebRequestWrapper webRequest = _networkFactory.CreateWebRequestWrapper(urlToVerify);
            // The wrapper itself is passed as the async state, so EndVerification can finish the
            // same request.
            webRequest.BeginGetResponse(EndVerification, webRequest);
        }

        /// <summary>
        /// Returns early only when HandleWebException has started a retry. The status then stays
        /// Verifying, and the queued callbacks wait for the retry's own EndVerification.
        /// </summary>
        private void EndVerification(IAsyncResult ar)
        {
            var webRequest = (IWebRequestWrapper)ar.AsyncState;
            WebResponse response = null;
            try
            {
                response = webRequest.EndGetResponse(ar);
            }
            catch (WebException exc)
            {
                if (HandleWebException(exc))
                {
                    return; // retrying
                }
            }
            catch (Exception exc)
            {
                // Any other exception leaves response null, so the check ends as NotVerified.
                _logger.ErrorFormat("Unrecoverable error while trying to verify network connection:{0}{1}",
                    Environment.NewLine, exc);
            }

            Action finishAction;
            lock (_syncRoot)
            {
                // Success is judged only by whether a response was received; a WebException that
                // was not retried also arrives here with response null.
                VerificationStatus = response == null ? VerificationStatuses.NotVerified : VerificationStatuses.Verified;
                _logger.DebugFormat("Finished network connection verification with status [{0}].", VerificationStatus);

                // The callbacks are copied and cleared under the lock and invoked outside it, so a
                // callback that asks for a new check starts a fresh list.
                finishAction = FinishedVerification;
                FinishedVerification = null;
                _allowShowingSignInPrompt = false;
            }

            _delegateHelper.BeginInvoke(finishAction);
        }

        /// <summary>
        /// Returns true only when a retry has been started; false means the check should end as
        /// failed.
        /// </summary>
        private bool HandleWebException(WebException webException)
        {
            IWebExceptionParser webExceptionParser = _networkFactory.CreateWebExceptionParser(webException);
            // A WebException without a response carries no status code to act on.
            if (!webExceptionParser.HasResponse)
            {
                _logger.ErrorFormat("Unrecoverable Web error while trying to verify network connection:{0}{1}",
                    Environment.NewLine, webException);
                return false;
            }

            // A 407 from the proxy leads to a prompt only if some waiting caller allowed one.
            if (webExceptionParser.ResponseStatusCode == HttpStatusCode.ProxyAuthenticationRequired)
            {
                if (!_allowShowingSignInPrompt)
                {
                    _logger.Error("Proxy authentication is required by server, but not allowed to show this UI by caller(s)");
                    return false;
                }

                string realm = _networkCredentialsModel.GetRealm(webExceptionParser.ResponseHeaders);
                string message = GetMessage(webExceptionParser, realm);

                // The name is prefilled from the current proxy credentials or the Windows user
                // name; passing it by ref lets the dialog return the edited name.
                string userName = _networkCredentialsModel.DefaultProxyCredentialsUserName;
                _logger.DebugFormat("Setting default proxy credentials user name to [{0}]", userName);
                string checkedTarget = _credentialsDialogShower.CheckTarget(realm);
                string checkedTitle = _credentialsDialogShower.CheckCaption(Resources.NetworkConnVerifier_CredentialsDialogTitle);
                string password;
                bool? signInResult = _credentialsDialogShower.ShowDialog(checkedTarget, checkedTitle, message, ref userName, out password);
                // Only an explicit true triggers a retry. False or null falls through to the 417
                // check and then to the error log. Each rejected entry brings a new prompt, so the
                // loop lasts as long as the user keeps confirming.
                if (signInResult == true)
                {
                    _logger.DebugFormat("Setting proxy credentials user name to [{0}] and verifying again", userName);
                    _networkCredentialsModel.SetDefaultWebProxyCredentials(userName, password);
                    BeginVerification();
                    return true; // retrying
                }
            }

            // if set to true, it would make all HTTP Web requests wait for an HTTP continue message.
            if (webExceptionParser.ResponseStatusCode == HttpStatusCode.ExpectationFailed && ServicePointManager.Expect100Continue)
            {
                // Expect100Continue is process-wide, so turning it off affects every later
                // request. Because the test checks its current value, a second 417 is not retried.
                ServicePointManager.Expect100Continue = false;
                _logger.Info("Turning off global expect 100 continue behavior to handle 417 errors");
                BeginVerification();
                return true; // retrying
            }

            _logger.ErrorFormat("Unrecoverable Web error code [{0}] while trying to verify network connection:{1}{2}",
                webExceptionParser.ResponseStatusCode, Environment.NewLine, webException);
            return false;
        }

        /// <summary>
        /// Chooses the server-only message when no realm was found, and the server-and-realm
        /// message otherwise.
        /// </summary>
        private string GetMessage(IWebExceptionParser webExceptionParser, string realm)
        {
            string server = webExceptionParser.ResponseServer;
            string message;
            if (realm == null)
            {
                _logger.DebugFormat("Proxy authentication was required for server [{0}].", server);
                message = _credentialsDialogShower.FormatMessage(Resources.NetworkConnVerifier_CredentialsDialogMessage_NoRealm, server);
            }
            else
            {
                _logger.DebugFormat("Proxy authentication was required for server [{0}] and realm [{1}].", server, realm);
                message = _credentialsDialogShower.FormatMessage(Resources.NetworkConnVerifier_CredentialsDialogMessage, server, realm);
            }
            return message;
        }

        /// <summary>
        /// Blocks the calling thread until the delegate helper runs the signalling callback for
        /// this check. With Verified status, this happens without a new request.
        /// </summary>
        public void VerifyConnection(bool allowShowingSignInPrompt = true)
        {
            var verifyWait = new AutoResetEvent(false);
            BeginVerifyConnection(() => verifyWait.Set(), allowShowingSignInPrompt);
            verifyWait.WaitOne();
        }

        /// <summary>
        /// Only the status changes; queued callbacks and the prompt flag are left as they are, and
        /// the next BeginVerifyConnection starts a new request.
        /// </summary>
        public void ResetVerification()
        {
            VerificationStatus = VerificationStatuses.NotVerified;
        }
    }
}
