using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Interface for model that provides configuration data for workflows and other
    /// elements of main user interface shell.
    /// <para/>
    /// This is the interface that can be plugin to the master application. Implementors
    /// should not implement IAppLevelModel directly.
    /// </summary>
    [AppLevelVerifiedPluginInterface(specifyingRequiresAppLevelKey: true)]
    public interface IAppLevelModelPlugin : IAppLevelModelBase
    {
        /// <summary>
        /// Try to get value of specified generic type from component values.
        /// </summary>
        bool TryGetValue<T>(string key, out T value);

        /// <summary>
        /// Retrieves the value associated with the specified AppLevelItem<T> 
        /// from app-level config for the current process. If the key is not 
        /// exists, the default value for T is returned.
        /// </summary>
        T GetValueOrDefault<T>(AppLevelItem<T> appLevelItem);
    }
}
