using System;
using System.Linq;
using System.IO;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using System.ServiceModel;

namespace WelroLio.Core.Web
{
    [InjectedSingleton]
    public class UrlLogic : IUrlLogic
    {
        public const string XRiteHomePageUrl = "http://www.devicevendor.example";
        public const string ZenviraHomePageUrl = "http://www.zenvira.com";
        public const string ZenviraLivePageUrl = "http://www.zenvira.com/live";

        private readonly ILogger _logger;
        private readonly IOptionsModel _optionsModel;
        private readonly IAppLevelModel _appLevelModel;

        // Constructor
        public UrlLogic(ILogger logger, IOptionsModel optionsModel, IAppLevelModel appLevelModel)
        {
            _logger = logger;
            _optionsModel = optionsModel;
            _appLevelModel = appLevelModel;
        }

        /// <summary>
        /// The edition's product page, where its help starts.
        /// </summary>
        public string HelpMainUrl
        {
            get { return _appLevelModel.PcmUrl; }
        }

        /// <summary>
        /// A page under the help site; no page gives the help site itself.
        /// </summary>
        public string BuildHelpPageUrl(string page)
        {
            return string.IsNullOrEmpty(page) ? HelpMainUrl : HelpMainUrl.TrimEnd('/') + "/" + page.TrimStart('/');
        }

        /// <summary>
        /// The portal's site: the server of the portal web service address in the options.
        /// </summary>
        public string PortalMainUrl
        {
            get { return GetBaseUrl(_optionsModel.PortalAddress); }
        }

        /// <summary>
        /// New versions are downloaded from the edition's product page.
        /// </summary>
        public string DownloadUpdatesUrl
        {
            get { return _appLevelModel.PcmUrl; }
        }

        /// <summary>
        /// The registration site: the server of the activation web service address in the options.
        /// </summary>
        public string RegistrationUrl
        {
            get { return GetBaseUrl(_optionsModel.ActivationUrl); }
        }

        /// <summary>
        /// The registration site with the device's serial number, so the page registers that device.
        /// </summary>
        public string GetDeviceBasedRegistrationUrl(string deviceId)
        {
            return string.IsNullOrEmpty(deviceId) ? RegistrationUrl : RegistrationUrl + "/?serialNumber=" + Uri.EscapeDataString(deviceId);
        }

        public bool IsUrlSecure(string url)
        {
            try
            {
                var uri = new Uri(url);

                bool secure = uri.Scheme.Equals(Uri.UriSchemeHttps);

                return secure;
            }
            catch (Exception exception)
            {
                // Any unparsable URL, including null, is logged and reported as not secure rather
                // than thrown.
                _logger.ErrorFormat(@"Invalid URL [{0}] requested:{1}{2}", url, Environment.NewLine, exception);
                return false;
            }
        }

        public BasicHttpSecurityMode GetDefaultSecurityModeForUrl(string url)
        {
            bool urlIsSecure = IsUrlSecure(url);
            // Only https gets Transport security; everything else, including invalid URLs, gets
            // None.
            return (!urlIsSecure) ? BasicHttpSecurityMode.None : BasicHttpSecurityMode.Transport;
        }

        public string GetSiteWithoutProtocol(string url)
        {
            // Throws for a relative or invalid URL; the returned host has no port.
            var uri = new Uri(url);
            return uri.Host;
        }

        public string GetRequestedFileNameWithoutExtension(string url)
        {
            var uri = new Uri(url);

            // Assumes LocalPath starts with "/", so the root path "/" leaves an empty name. A
            // relative or malformed URL throws here, since this method, unlike IsUrlSecure and
            // GetBaseUrl, does not catch.
            var fileName = uri.LocalPath.Substring(1, uri.LocalPath.Length - 1);// remove the first character which is "/"

            // Strips one extension per pass until no dot remains, so "report.tar.gz" becomes
            // "report". A name with a folder part keeps only its last segment.
            while (fileName != null && fileName.Contains('.'))
            {
                // get the name minus the extension
                fileName = Path.GetFileNameWithoutExtension(fileName);
            }

            return fileName;
        }

        public string GetBaseUrl(string url)
        {
            try
            {
                var uri = new Uri(url);
                return uri.GetComponents(UriComponents.SchemeAndServer, UriFormat.Unescaped);
            }
            catch(Exception exception)
            {
                // On failure the caller gets an empty string, never null.
                _logger.ErrorFormat("Invalid URI: [{0}]\nException: [{1}]", url, exception.Message);
            }

            return string.Empty;
        }
    }
}
