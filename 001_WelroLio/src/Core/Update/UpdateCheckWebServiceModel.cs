/*
 * Checks for updates by asking the portal web service whether a newer version exists for the app's
 * URL abbreviation and version number. It then informs the user with message dialogs shown through
 * the dispatcher, and opens the download URL from the URL logic when the user confirms. The portal
 * client is created once in the constructor and reused by every check.
 */
using System;
using System.Reflection;
using System.Windows;
using log4net;
using WelroLio.Core.Config;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Core.Utility;
using WelroLio.Core.Web;
using WelroLio.Properties;

namespace WelroLio.Core.Update
{
    [InjectedSingleton]
    public class UpdateCheckWebServiceModel : IUpdateCheckWebServiceModel, IUpdateCheckModel
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;

        private readonly IAppLevelModel _appLevelModel;
        private readonly IPortalWSClient _portalClient;
        private readonly IUrlLogic _urlLogic;
        private readonly IProcessUtility _processUtility;
        private readonly IDialogShower _shower;
        private readonly IDispatcherWrapper _dispatcherWrapper;

        public UpdateCheckWebServiceModel(IAppLevelModel appLevelModel, IPortalWSFactory portalWsFactory, IUrlLogic urlLogic, IProcessUtility processUtility, IDialogShower shower, IDispatcherWrapper dispatcherWrapper)
        {
            _appLevelModel = appLevelModel;
            _portalClient = portalWsFactory.CreatePortalWSClient();
            _urlLogic = urlLogic;
            _processUtility = processUtility;
            _shower = shower;
            _dispatcherWrapper = dispatcherWrapper;
        }

        /// <summary>
        /// Each read makes a web service call. An exception is logged, recorded in WasErrorFound
        /// and reported as no update, so callers must read WasErrorFound afterwards to tell a
        /// failure from an up-to-date app.
        /// </summary>
        public bool IsUpdateAvailable
        {
            get
            {
                var appName = _appLevelModel.AppLevelUrlAbbreviation;
                var appVersion = _appLevelModel.VersionNumber;
                // Cleared before each call so the flag describes the latest check.
                WasErrorFound = false;
                try
                {
                    return (_portalClient.CheckUpdatesAvailable(appName, appVersion));
                }
                catch (Exception ex)
                {
                    if (IsLogErrorEnabled)
                    {
                        Log.Error("IsUpdateAvailable received exception in calling portal client", ex);
                    }
                    WasErrorFound = true;
                }
                return (false);
            }
        }

        public bool WasErrorFound { get; private set; }

        /// <summary>
        /// A failed check also falls into the else branch, showing the same no-updates message as a
        /// true negative.
        /// </summary>
        public void CheckAndNotifyOfUpdate()
        {
            if (IsUpdateAvailable)
            {
                NotifyOfUpdate();
            }
            else
            {
                _dispatcherWrapper.SafeDispatch(() => _shower.ShowMessageDialog(Resources.UpdateCheckModel_Checking_for_updates, Resources.UpdateCheckModel_No_new_updates_found, MessageBoxImage.Asterisk));
            }
        }

        public void NotifyOfUpdate()
        {
            // The dialog's result decides the launch: the download URL is opened only when the
            // dialog returns true.
            var doLaunch = _dispatcherWrapper.SafeDispatch(() => _shower.ShowMessageDialog(Resources.UpdateCheckModel_Checking_for_updates, Resources.UpdateCheckModel_New_updates_detected, MessageBoxImage.Asterisk));
            if (doLaunch)
            {
                var downloadUrl = _urlLogic.DownloadUpdatesUrl;
                _processUtility.LaunchUrl(downloadUrl);
            }
        }
    }
}
