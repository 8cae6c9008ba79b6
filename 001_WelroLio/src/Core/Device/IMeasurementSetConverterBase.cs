/*
 * Starts converting a device measurement set into colors, taking the device info and an Action
 * with it. LastConvertedColors then exposes the colors of the latest conversion.
 */
using System;
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Device;
using XRite.DeviceServices;

namespace WelroLio.Core.Device
{
    [InjectByDefaultUsing(typeof(IMeasurementSetConverter))]
    public interface IMeasurementSetConverterBase
    {
        IList<Color> LastConvertedColors { get; }
        void BeginConvert(IXRMeasurementSetWrapper measurementSet, IDeviceInfo deviceInfo, Action action);
    }
}
