/*
 * Inspects a device command response and reports whether one exists, whether it succeeded, or a
 * DeviceResponseCheckResults value.
 */
using XRite.DeviceServices;

namespace WelroLio.Core.Device
{
    public interface IDeviceResponseChecker
    {
        bool HasResponse(IXRDeviceCommandResponseWrapper response);
        DeviceResponseCheckResults CheckResponse(IXRDeviceCommandResponseWrapper response);
        bool IsResponseSuccess(IXRDeviceCommandResponseWrapper response);
    }
}
