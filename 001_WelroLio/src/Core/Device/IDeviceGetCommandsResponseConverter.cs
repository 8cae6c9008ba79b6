/*
 * Turns a device command response wrapper into a map from string keys to sequences of strings.
 */
using System.Collections.Generic;
using XRite.DeviceServices;

namespace WelroLio.Core.Device
{
    public interface IDeviceGetCommandsResponseConverter
    {
        IDictionary<string, IEnumerable<string>> ConvertResponse(IXRDeviceCommandResponseWrapper response);
    }
}
