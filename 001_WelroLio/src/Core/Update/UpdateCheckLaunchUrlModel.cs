/*
 * Update mode that performs no check and opens the update feed URL supplied by an optional plugin,
 * through the process utility.
 */
using WelroLio.Core.Config;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Update
{
    [InjectedSingleton]
    public class UpdateCheckLaunchUrlModel : IUpdateCheckLaunchUrlModel, IUpdateCheckModel
    {
        private readonly IProcessUtility _processUtility;
        private readonly IAutoUpdateUrlProviderPlugin _autoUpdateUrlProviderPlugin;

        public UpdateCheckLaunchUrlModel(IProcessUtility processUtility, IAppPluginLoader appPluginLoader)
        {
            _processUtility = processUtility;
            _autoUpdateUrlProviderPlugin = appPluginLoader.LoadSingleOptionalPluginInstance<IAutoUpdateUrlProviderPlugin>();
        }

        /// <summary>
        /// Always false, as is WasErrorFound, because nothing is checked in this mode.
        /// </summary>
        public bool IsUpdateAvailable
        {
            get { return false; }
        }

        public bool WasErrorFound
        {
            get { return false; }
        }

        public void CheckAndNotifyOfUpdate()
        {
            NotifyOfUpdate();
        }

        /// <summary>
        /// Throws NotImplementedException when no plugin was loaded, so choosing this mode requires
        /// the plugin.
        /// </summary>
        public void NotifyOfUpdate()
        {
            if (_autoUpdateUrlProviderPlugin == null)
            {
                throw new System.NotImplementedException("This update mode is not used in this version of the application.");
            }
            _processUtility.LaunchUrl(_autoUpdateUrlProviderPlugin.AutoUpdateFeedUrl);
        }
    }
}
