// Stand-in for the device SDK's managed wrappers (XRite.DeviceServices): the enums and callback delegates.
using System;
using System.Runtime.InteropServices;

namespace XRite.DeviceServices
{
    public enum XRCalibrationStatus
    {
        NotCalibrated,
        Calibrating,
        Calibrated
    }

    public enum XRDeviceCenterDeviceChangeType
    {
        XRDeviceCenterDeviceChangeTypeArrived,
        XRDeviceCenterDeviceChangeTypeDeparted,
        XRDeviceCenterDeviceChangeTypeUpdated
    }

    public enum XRError
    {
        XRErrorNone,
        XRErrorCalibrationNeeded,
        XRErrorMissingAffordanceHardwareButton,
        XRErrorCommandNotSupported
    }

    /// <summary>The observer arrives as the IntPtr of the GCHandle given to AddDeviceObserver.</summary>
    public delegate void XRDeviceCenterDeviceCallback(IntPtr observer, IntPtr device, XRDeviceCenterDeviceChangeType changeType);

    public delegate void XRDeviceCenterCommandResponseCallback(IntPtr observer, IntPtr response);

    public delegate void XRDeviceCommandResponseCallback(GCHandle userData, IntPtr device, IntPtr response);
}
