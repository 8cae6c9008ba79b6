/*
 * Checks an RSS update feed for a newer app version and exposes the outcome as bindable
 * properties. CheckForUpdate reads the feed whose URL comes from an optional plugin and takes the
 * enclosure of the first item. It builds LatestVersion from the enclosure's two version
 * attributes, then raises change notifications for the availability and version properties.
 * Failures set WasErrorFound, clear the download URL and reset LatestVersion to 0.0.0.0.
 * Exceptions also reset the network verifier's verification.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml;
using log4net;
using JetBrains.Annotations;
using WelroLio.Core.Config;
using WelroLio.Core.Network;
using WelroLio.Core.StateTrackers;
using WelroLio.UI.Models;

namespace WelroLio.Core.Update
{
    [UsedImplicitly]
    [InjectedSingleton]
    public class UpdateCheckXmlViewModel : ViewModelBase, IUpdateCheckXmlViewModel
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;
        private static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;
        private static readonly bool IsLogInfoEnabled = Log.IsInfoEnabled;

        private const string FeedNameSpacePrefix = "sparkle";
        private const string FeedNameSpace = "http://www.andymatuschak.org/xml-namespaces/sparkle";

        private readonly IAppLevelModel _appLevelModel;

        private readonly INetworkConnVerifier _networkConnVerifier;

        private readonly IAutoUpdateUrlProviderPlugin _autoUpdateUrlProviderPlugin;

        public UpdateCheckXmlViewModel(IAppLevelModel appLevelModel, IAppPluginLoader appPluginLoader,
                                       INetworkConnVerifier networkConnVerifier)
        {
            _appLevelModel = appLevelModel;
            _networkConnVerifier = networkConnVerifier;
            _autoUpdateUrlProviderPlugin = appPluginLoader.LoadSingleOptionalPluginInstance<IAutoUpdateUrlProviderPlugin>();
            // Parsed with Version's string constructor, so the app's version number must be in
            // dotted numeric form or construction throws.
            CurrentVersion = new Version(_appLevelModel.VersionNumber);
            LatestVersion = new Version(0, 0, 0, 0);
            WasErrorFound = false;
        }

        #region UpdateCheckViewModel implementation.

        public bool IsUpdateAvailable { get { return CurrentVersion < LatestVersion; } }
        public Version CurrentVersion { get; private set; }
        public Version LatestVersion { get; private set; }
        public string UpdateDownloadUrl { get; private set; }
        public bool WasErrorFound { get; private set; }

        public void CheckForUpdate()
        {
            ReadFeedUrlForNewUpdates();
            bool foundUpdate = CurrentVersion < LatestVersion;
            LogFoundUpdate(foundUpdate);
            NotifyPropertyChanged("IsUpdateAvailable");
            NotifyPropertyChanged("CurrentVersion");
            NotifyPropertyChanged("LatestVersion");
        }

        private void LogFoundUpdate(bool foundUpdate)
        {
            if (!IsLogInfoEnabled)
                return;
            if (foundUpdate)
                Log.InfoFormat("App update [{0}] is available.", LatestVersion);
            else
                Log.Info("No app updates were found.");
        }

        private void ReadFeedUrlForNewUpdates()
        {
            // UpdateDownloadUrl is cleared up front but LatestVersion is not. A feed with no item
            // or no enclosure therefore keeps the previous LatestVersion and reports no error.
            WasErrorFound = false;
            UpdateDownloadUrl = null;
            string feedUrl = _autoUpdateUrlProviderPlugin.AutoUpdateFeedUrl;
            // DOCTYPE declarations in the feed are ignored rather than processed.
            var reader = new XmlTextReader(feedUrl) { DtdProcessing = DtdProcessing.Ignore };
            var document = new XmlDocument();
            var namespaceManager = new XmlNamespaceManager(document.NameTable);
            // Registers the prefix so the @sparkle: attribute paths below resolve to the feed's
            // namespace.
            namespaceManager.AddNamespace(FeedNameSpacePrefix, FeedNameSpace);
            if (IsLogDebugEnabled)
                Log.DebugFormat("Checking for app updates at [{0}] ...", feedUrl);
            try
            {
                document.Load(reader);
                XmlNodeList itemNodeList = document.SelectNodes("rss/channel/item");
                if (itemNodeList != null && itemNodeList.Count > 0)
                {
                    // Typically we assume the latest feed item is the first one because users should only encounter current versions of WelroLio Connect.Win.
                    XmlNode itemNode = itemNodeList[0];
                    XmlNode enclosureNode = itemNode.SelectSingleNode("enclosure");
                    if (enclosureNode != null)
                    {
                        // The url attribute is stored even if the version check below fails. In
                        // that case the cleanup at the end clears it again.
                        UpdateDownloadUrl = GetNodeText(enclosureNode, "@url");
                        string versionText = GetNodeTextWithNameSpace(enclosureNode, "@sparkle:version", namespaceManager);
                        string shortVersionText = GetNodeTextWithNameSpace(enclosureNode, "@sparkle:shortVersionString", namespaceManager);
                        // Both attributes are required: shortVersionString supplies
                        // major.minor.build and version supplies the revision.
                        if (string.IsNullOrEmpty(versionText) || string.IsNullOrEmpty(shortVersionText))
                        {
                            if (IsLogErrorEnabled)
                                Log.Error("Invalid version information found in the feed file, cannot proceed.");
                            WasErrorFound = true;
                        }
                        else
                        {
                            LatestVersion = CreateLatestVersion(shortVersionText, versionText);
                            WasErrorFound = false;
                        }
                    }
                }
            }
            // This exception can be actually thrown de to problems with the internet connection.
            catch (Exception e)
            {
                // This also catches parse errors from CreateLatestVersion, since that runs inside
                // the try.
                if (IsLogErrorEnabled)
                    Log.ErrorFormat("There was an exception checking for updates:{0}{1}", Environment.NewLine, e);
                WasErrorFound = true;
                _networkConnVerifier.ResetVerification();
            }
            // Shared cleanup for both error paths, so a failed check leaves no download URL and no
            // stale version behind.
            if (WasErrorFound)
            {
                UpdateDownloadUrl = null;
                LatestVersion = new Version(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Builds the version from up to three dotted numbers plus the revision; missing parts
        /// become 0 and parts past the third are ignored. For example, "2.3" with "457" gives
        /// 2.3.0.457. Non-numeric or negative parts make int.Parse or the Version constructor
        /// throw, which the caller's catch handles.
        /// </summary>
        private static Version CreateLatestVersion(string version, string revision)
        {
            int major = 0, minor = 0, build = 0;
            string[] versionNumbers = version.Split('.');
            if (versionNumbers.Length > 0)
                major = int.Parse(versionNumbers[0]);
            if (versionNumbers.Length > 1)
                minor = int.Parse(versionNumbers[1]);
            if (versionNumbers.Length > 2)
                build = int.Parse(versionNumbers[2]);
            int rev = int.Parse(revision);
            var latestVersion = new Version(major, minor, build, rev);
            if (IsLogDebugEnabled)
                Log.DebugFormat("Found latest version [{0}].", latestVersion.ToString());
            return latestVersion;
        }

#pragma warning disable 2219
        /// <summary>
        /// Returns the inner text of the node matched by a prefixed XPath, here an attribute's
        /// value, or null when nothing matches.
        /// </summary>
        private static string GetNodeTextWithNameSpace(XmlNode parentNode, string xpath, XmlNamespaceManager namespaceManager)
        {
            XmlNode targetNode = parentNode.SelectSingleNode(xpath, namespaceManager);
            if (null != targetNode)
                return targetNode.InnerText;
            return null;
        }
#pragma warning restore 2219

#pragma warning disable 2219
        private static string GetNodeText(XmlNode parentNode, string xpath)
        {
            XmlNode targetNode = parentNode.SelectSingleNode(xpath);
            if (null != targetNode)
                return targetNode.InnerText;
            return null;
        }
#pragma warning restore 2219

        #endregion
    }
}
