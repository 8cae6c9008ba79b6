using System.Reflection;
using XRite.DeviceServices;
#pragma warning disable 168
#pragma warning restore 168

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Dynamically loads specific device plugin implementing a well defined backend interface.
    /// FR 2,7
    /// </summary>
    [InjectedSingleton]
    public class DevicePluginLoader : IDevicePluginLoader
    {
        /// <summary>
        /// Plugin files are looked up by prefix and suffix, e.g. a file named "DeviceXyzPlugin.dll"
        /// in the default plugin path.
        /// </summary>
        private const string DevicePluginFilePrefix = "Device";
        private const string PluginSuffix = "Plugin";
        private const string DllExtension = ".dll";
        private readonly IPluginLoader _pluginLoader;
        private readonly IDevicePluginAssemblyProcessor _devicePluginAssemblyProcessor;

        ///<summary>
        /// Constructor. Inject the necessary services.
        /// This will result in exactly one instance of the service class being held around at any given time.
        ///</summary>
        ///<param name="pluginLoader">Required service that loads a plugin.</param>
        ///<param name="devicePluginAssemblyProcessor">Required service that processes the assemblies.</param>
        public DevicePluginLoader(IPluginLoader pluginLoader, IDevicePluginAssemblyProcessor devicePluginAssemblyProcessor)
        {
            _pluginLoader = pluginLoader;
            _devicePluginAssemblyProcessor = devicePluginAssemblyProcessor;
        }

        ///<summary>
        /// Loads an instance of the given type from a device plugin assembly.
        /// The device name from the connection is matched to the plugin name.
        ///</summary>
        ///<param name="deviceWrapper">The device wrapper.</param>
        ///<typeparam name="T">The type to load.</typeparam>
        ///<returns>An instance of the type loaded from file.</returns>
        /// <exception cref="PluginNotFoundException">If plugin could not be found.</exception>
        /// <exception cref="PluginLoadException">If more than one plugin is of the given type.</exception>
        /// <exception cref="System.Reflection.ReflectionTypeLoadException">If a type is unloadable.</exception>
        /// <exception cref="ActivationException">If the type exists cannot be activated.</exception>
        /// <exception cref="System.ArgumentNullException">If deviceWrapper is null.</exception>
        public T LoadSingleDevicePluginInstance<T>(IXRDeviceWrapper deviceWrapper)
        {
            // The processor is a shared singleton, so this assignment affects every later load;
            // two loads for different devices running at once would see each other's wrapper.
            _devicePluginAssemblyProcessor.DeviceWrapper = deviceWrapper;
            // The final true is passed through to the plugin loader unchanged; see
            // LoadSinglePluginInstance for its meaning.
            return _pluginLoader.LoadSinglePluginInstance<T>(_pluginLoader.DefaultPluginBasePath,DevicePluginFilePrefix,PluginSuffix,DllExtension,_devicePluginAssemblyProcessor,true);
        }
    }
}
