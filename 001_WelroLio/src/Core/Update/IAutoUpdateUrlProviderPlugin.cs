/*
 * Plugin contract that supplies one string, the auto-update feed URL, and is marked
 * AppLevelVerifiedPluginInterface(true).
 */
using WelroLio.Core.Config;

namespace WelroLio.Core.Update
{
    [AppLevelVerifiedPluginInterface(true)]
    public interface IAutoUpdateUrlProviderPlugin
    {
        string AutoUpdateFeedUrl { get; }
    }
}
