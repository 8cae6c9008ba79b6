/*
 * Loads a single plugin instance of a type. The allowZeroPlugins overload and the Optional method
 * cover the case where no plugin is found.
 */
namespace WelroLio.Core.Config
{
    public interface IAppPluginLoader
    {
        T LoadSinglePluginInstance<T>(bool allowZeroPlugins);

        T LoadSinglePluginInstance<T>();

        T LoadSingleOptionalPluginInstance<T>();
    }
}
