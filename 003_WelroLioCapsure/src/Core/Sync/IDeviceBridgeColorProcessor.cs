/*
 * Declares turning a device measurement set and its device info into a Palette. This is offered as
 * a blocking call that returns the Palette, and as Begin variants that take a callback instead.
 */
using System;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Device;
using XRite.DeviceServices;

namespace WelroLio.Capsure.Core.Sync
{
    public interface IDeviceBridgeColorProcessor
    {
        Palette ConvertAndBridge( IXRMeasurementSetWrapper measurementSet, IDeviceInfo deviceInfo );
        /// <summary>
        /// The Begin variant hands the resulting Palette to endAction instead of returning it.
        /// </summary>
        void BeginConvertAndBridge( IXRMeasurementSetWrapper measurementSet, IDeviceInfo deviceInfo, Action<Palette> endAction );
        void BeginFlagMissingDeviceMeasurementFanDecks( IXRMeasurementSetWrapper measurementSet, IDeviceInfo deviceInfo, Action endAction );
    }
}
