/*
 * Builds the managed wrappers around native device-services objects (device center, devices,
 * command responses, commands and data blobs) from raw pointers, command names, file paths or byte
 * arrays.
 */
using local = WelroLio.Core;
using System;
using XRite.DeviceServices;
using WelroLio.Core.Device;

namespace WelroLio.Core.Device
{
    public interface IDeviceFactory
    {
        IXRDeviceCenterWrapper CreateDeviceCenterWrapper();

        /// <summary>
        /// releasePointerOnDispose decides whether disposing the wrapper also releases the native
        /// pointer; passing true hands ownership of the pointer to the wrapper.
        /// </summary>
        IXRDeviceWrapper CreateDeviceWrapper(IntPtr pointer, bool releasePointerOnDispose);
        IXRDeviceCommandResponseWrapper CreateResponseWrapper(IntPtr pointer, bool releasePointerOnDispose);
        IXRDeviceCommandWrapper CreateCommandWrapper(string commandName);

        IDevice CreateDevice(IXRDeviceWrapper deviceWrapper);

        IXRDataWrapper CreateData(string filePath);
        IXRDataWrapper CreateData(byte[] data);
    }
}
