/*
 * When unsigned SSL certificates are allowed by the options, installs a process-wide certificate
 * validation callback that runs any earlier callback first. It then accepts certificates whose
 * only policy errors are chain errors and logs each distinct certificate subject once at debug
 * level.
 */
using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Network
{
    [InjectedSingleton(AutoInstantiate = true)]
    public class WebServiceWatcher : IWebServiceWatcher
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Subjects already logged. Entries are only ever added, so each subject produces one debug
        /// message.
        /// </summary>
        private readonly List<string> _loggedSubjects = new List<string>();

        public WebServiceWatcher(IOptionsModel optionsModel, ILogger logger)
        {
            // With the option off, the logger is never stored and the existing validation callback
            // stays in place.
            if (!optionsModel.AllowUnsignedSslCertificates) return;            

            _logger = logger;

            // The earlier callback is captured so it still runs first, and a rejection from it is
            // final.
            var queuedValidation = System.Net.ServicePointManager.ServerCertificateValidationCallback;
            System.Net.ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(
                (sender, certificate, chain, sslPolicyErrors) =>
                {
                    if (queuedValidation != null && !queuedValidation(sender, certificate, chain, sslPolicyErrors)) return false;

                    // Only chain problems (unsigned or self-signed certificates) are tolerated.
                    if (certificate == null || (sslPolicyErrors & ~SslPolicyErrors.RemoteCertificateChainErrors) != SslPolicyErrors.None) return false;

                    // Reaching here means there were no errors or only chain errors. A name
                    // mismatch, for example, is rejected above.
                    LogDebugMessage(certificate.Subject);
                    return true;
                });
        }

        private void LogDebugMessage(string certSubject)
        {
            if (_logger == null || _loggedSubjects.Contains(certSubject)) return;

            _loggedSubjects.Add(certSubject);
            _logger.DebugFormat("Certificate [{0}] is being approved automatically.", certSubject);
        }
    }
}
