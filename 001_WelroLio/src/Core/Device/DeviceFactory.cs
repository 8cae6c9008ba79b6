/*
 * Builds the device-services wrappers and the device objects used elsewhere in the core. Most
 * methods pass their arguments unchanged to one DeviceServicesFactory, which the constructor
 * creates. CreateDevice also asks the plugin loader for a branding set and an extender that fit
 * the given device wrapper, and combines all three into a Device. Data wrappers are built
 * directly, from either a file path or a byte array.
 */
using System;
using WelroLio.Core.Config;
using XRite.DeviceServices;

namespace WelroLio.Core.Device
{
    [InjectedSingleton]
    public class DeviceFactory : IDeviceFactory
    {
        private readonly IDevicePluginLoader _devicePluginLoader;
        private readonly DeviceServicesFactory _deviceServicesFactory;

        public DeviceFactory(IDevicePluginLoader devicePluginLoader)
        {
            _devicePluginLoader = devicePluginLoader;
            // The services factory is created here rather than injected, so each DeviceFactory
            // owns one instance and reuses it for every wrapper it creates.
            _deviceServicesFactory = new DeviceServicesFactory();
        }

        public IXRDeviceCenterWrapper CreateDeviceCenterWrapper()
        {
            return _deviceServicesFactory.CreateDeviceCenterWrapper();
        }

        /// <summary>
        /// The pointer and the release flag go to the services factory unchanged, so the caller
        /// decides whether disposing the wrapper should release the pointer.
        /// </summary>
        public IXRDeviceWrapper CreateDeviceWrapper(IntPtr pointer, bool releasePointerOnDispose)
        {
            return _deviceServicesFactory.CreateDeviceWrapper(pointer, releasePointerOnDispose);
        }

        public IXRDeviceCommandResponseWrapper CreateResponseWrapper(IntPtr pointer, bool releasePointerOnDispose)
        {
            return _deviceServicesFactory.CreateResponseWrapper(pointer, releasePointerOnDispose);
        }

        public IXRDeviceCommandWrapper CreateCommandWrapper(string commandName)
        {
            return _deviceServicesFactory.CreateCommandWrapper(commandName);
        }

        public IDevice CreateDevice(IXRDeviceWrapper deviceWrapper)
        {
            // Each plugin type is looked up separately for the same device wrapper, and both
            // results go straight to the Device constructor without being checked here.
            var brandingSet = _devicePluginLoader.LoadSingleDevicePluginInstance<IDeviceBrandingSet>(deviceWrapper);
            var extender = _devicePluginLoader.LoadSingleDevicePluginInstance<IDeviceExtender>(deviceWrapper);
            var device = new Device(deviceWrapper, brandingSet, extender);
            return device;
        }

        public IXRDataWrapper CreateData(string filePath)
        {
            return new XRDataWrapper(filePath);
        }

        public IXRDataWrapper CreateData(byte[] data)
        {
            return new XRDataWrapper(data);
        }
    }
}
