using System.Collections.Generic;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Scans plugin DLLs and creates instances of plugin types.
    /// </summary>
    public interface IPluginLoader
    {
        /// <summary>
        /// Folder searched when no plugin base path is given.
        /// </summary>
        string DefaultPluginBasePath { get; }

        /// <summary>
        /// Create and return a sequence of instances whose type is assignment compatible with T,
        /// formed from all type names in a set found in any English application command DLL in Plugins 
        /// subdirectory of application root path.
        /// </summary>
        IList<T> LoadPluginInstances<T>(string pluginBasePath = null, string pluginFilePrefix = null, 
            string pluginFileSuffix = "Plugin", string pluginFileExtension = ".dll", 
            IPluginAssemblyProcessor pluginAssemblyProcessor = null);

        /// <summary>
        /// allowZeroPlugins decides whether finding no plugin is acceptable.
        /// </summary>
        T LoadSinglePluginInstance<T>(bool allowZeroPlugins = false);

        /// <summary>
        /// Full form with explicit search settings and assembly processor.
        /// </summary>
        T LoadSinglePluginInstance<T>(string pluginBasePath, string pluginFilePrefix, 
            string pluginFileSuffix, string pluginFileExtension, IPluginAssemblyProcessor pluginAssemblyProcessor,
            bool allowZeroPlugins);
    }
}
