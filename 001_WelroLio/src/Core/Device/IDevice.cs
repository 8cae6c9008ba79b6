using WelroLio.Core.ColorObjects;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using XRite.DeviceServices;

namespace WelroLio.Core.Device
{
    /// <summary>
    /// Wrapper around the native, managed C++ class XRDevice
    /// This is the "primary" interface we're destined to use everywhere else in the app
    /// </summary>
    public interface IDevice : IDeviceInfo
    {
        IXRDeviceWrapper DeviceWrapper { get; }

        // whether or not this device should enumerate in the app.
        // should be false if in "full fat capture" mode
        bool IsAvailableToApplication { get; set; }
        /// <summary>
        /// The calibration flags are separate views of one device state; callers pick the one that
        /// matches the UI message they need.
        /// </summary>
        bool IsReadyToCalibrate { get; }
        bool IsNotCalibratedNotReadyToCalibrate { get; }
        bool IsNotCalibratedReadyToCalibrate { get; }
        bool IsCalibratedNotAvailableToMeasureReflective { get; }
        bool IsCalibrating { get; }
        XRCalibrationStatus CalibrationStatus { get; }

        /// <summary>
        /// This returns a receipt rather than a result, so the caller must inspect the receipt to
        /// learn whether calibration was accepted.
        /// </summary>
        IXRReceiptWrapper SendCalibrateCommand();
        string CalibrationStatusDescription { get; }

        // responds to getCurrentModeDescription SDK command
        // should return a descriptive string like "M1 Reflectance Mode"
        // the string tells the developer which UV filter condition
        // is currently in use by the device
        // and they'd use it to set M0 M1 M2 or M3 bridging alignments
        // e.g. Ex = SetBridgeAlignmentCommand(alignmentType=Absolute, illuminantCondition=D50, mCondition=M1, degree=10 orange)
        string CurrentModeDescription(MeasurementUVFilters preferredFilter);

        bool IsAvailableToMeasureReflective { get; }
        bool IsAvailableToMeasureDisplay { get; }

        /// <summary>
        /// Modes lists what the device supports; CurrentMode should be set only to a value found in
        /// this list.
        /// </summary>
        List<DeviceModes> Modes { get; }
        DeviceModes CurrentMode { get; set; }
        bool IsLocked { get; set; }

        /// <summary>
        /// The typed getters return null when the attribute has no value of that type, so callers
        /// must handle null rather than a default of zero.
        /// </summary>
        string GetAttributeStringValue(string attributeName);
        double? GetAttributeDoubleValue(string attributeName);
        int? GetAttributeIntValue(string attributeName);

        // these commands include some overrides that don't provide callbacks
        // this will simply block the main thread while waiting for the operation to return
        IXRReceiptWrapper SendCommand(IXRDeviceCommandWrapper command);
        IXRReceiptWrapper SendSetAttributeCommand(string attribName, string attribValue);
        IXRReceiptWrapper SendGetSupportedCommandsCommand();
        IXRReceiptWrapper SendMeasureCommand();

        /// <summary>
        /// The userData handle is passed through to the callback, and the caller keeps ownership of
        /// it and must free it after the callback has run.
        /// </summary>
        void SendCommandWithCallback(IXRDeviceCommandWrapper command, XRDeviceCommandResponseCallback callback, GCHandle userData, double timeout);

        // these seem like app-specific conditions
        bool IsInM0IlluminationMode { get; } // ... because we may have "locked" this device into M0 mode
        bool IsLimitedToM0IlluminationMode { get; }
        bool IsLimitedToM2IlluminationMode { get; }
        bool IsLimitedToM3IlluminationMode { get; }
        /// <summary>
        /// From above and from below are separate calibration positions, each with its own
        /// instruction image in the branding set.
        /// </summary>
        bool IsNotCalibratedNotReadyToCalibrateFromAbove { get; }
        bool IsNotCalibratedNotReadyToCalibrateFromBelow { get; }
    }
}
