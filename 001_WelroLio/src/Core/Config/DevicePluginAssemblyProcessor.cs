using System;
using System.Reflection;
using WelroLio.Core.Utility;
using XRite.DeviceServices;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Dynamically loads specific device plugin implementing a well defined backend interface.
    /// FR 2,7
    /// </summary>
    [InjectedSingleton]
    public class DevicePluginAssemblyProcessor : PluginAssemblyProcessorBase, IDevicePluginAssemblyProcessor
    {
        ///<summary>
        /// Constructor. Inject the necessary services.
        /// This will result in exactly one instance of the service class being held around at any given time.
        ///</summary>
        ///<param name="injectionContainer">Required service around which plugins are to be processed.</param>
        ///<param name="logger">Required log for log operations.</param>
        public DevicePluginAssemblyProcessor(IInjectionContainer injectionContainer, ILogger logger) : base(injectionContainer)
        {
            _logger = logger;
        }

        private readonly ILogger _logger;

        /// <summary>
        /// The device wrapper to use, if specific to the device.
        /// Should not generally be normalized or un-normalized.
        /// See specific implementations for how it is used, if at all.
        /// </summary>
        public IXRDeviceWrapper DeviceWrapper { get; set; }

        /// <summary>
        /// Implementation of <see cref="IPluginAssemblyProcessor.ShouldProcessAssembly{T}"/>.
        /// </summary>
        public override bool ShouldProcessAssembly<T>(Assembly assembly)
        {
            // Only the first PluginDeviceNameAttribute is read, and inherited attributes are
            // ignored, so the device name must sit on the plugin assembly itself.
            object[] attributes = assembly.GetCustomAttributes(typeof (PluginDeviceNameAttribute), false);
            string assemblyName = assembly.GetName().Name;
            if (attributes.Length == 0)
            {
                _logger.DebugFormat("Not loading device plugins from assembly [{0}] because no device name is specified therein.", assemblyName);
                return false;
            }

            // DevicePluginLoader sets DeviceWrapper just before each load; without it no assembly
            // can be matched, so every one is refused.
            if (DeviceWrapper == null)
            {
                _logger.ErrorFormat("Cannot process assembly [{0}] because there is no device wrapper reference set.", assemblyName);
                return false;
            }

            string deviceNameFromActualDevice = DeviceWrapper.Name;
            var deviceNameAttribute = ((PluginDeviceNameAttribute)attributes[0]);
            string deviceNameFromAttribute = deviceNameAttribute.DeviceName;
            // Ordinal-style invariant comparison, case-sensitive: a plugin named "ABC" will not
            // load for a device reporting "abc".
            if (!deviceNameFromAttribute.Equals(deviceNameFromActualDevice, StringComparison.InvariantCulture))
            {
                _logger.DebugFormat("Not loading device plugins from assembly [{0}] because its device name [{1}] is not [{2}].", assemblyName, deviceNameFromAttribute, deviceNameFromActualDevice);
                return false;
            }

            _logger.DebugFormat("Loading device plugins from assembly [{0}] with device name [{1}].", assemblyName, deviceNameFromAttribute);
            return true;
        }

        ///<summary>
        /// Gets the specified instance.
        /// Also, manages the device restricted instantiation rules.
        ///</summary>
        ///<param name="type">The type to instantiate.</param>
        ///<typeparam name="T">Given generic parameter must inherit from <see cref="IPluginAssemblyProcessor"/>.</typeparam>
        ///<returns>The generic class instance.</returns>
        public override T GetInstance<T>(System.Type type)
        {
            // The device wrapper is handed to the container as a constructor argument, so plugin
            // types may take an IXRDeviceWrapper in their constructor. The cast to
            // IInjectionContainerImplementation throws if the container is some other
            // implementation.
            T instance = (T)((IInjectionContainerImplementation)_injectionContainer).GetInstance<IXRDeviceWrapper>(type, DeviceWrapper);
            return instance;
        }
    }
}
