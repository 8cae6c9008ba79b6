using System;
using WelroLio.Core.ColorObjects;
using WelroLio.Properties;
using XRite.DeviceServices;

namespace WelroLio.Core.Device
{
    /// <summary>
    /// Holds information about the device, a wrapper around <see cref="IXRDeviceWrapper"/>
    /// </summary>
    public class Device : IDevice
    {
        #region Constants

        /// <summary>
        /// Mode of the Spot measurement device
        /// </summary>
        public const string DeviceModeSpot = "SingleReflectance";

        /// <summary>
        /// Mode of the DualSpot measurement device
        /// </summary>
        public const string DeviceModeDualSpot = "SingleReflectanceDual";

        /// <summary>
        /// Mode of the Strip measurement device
        /// </summary>
        public const string DeviceModeStrip = "ScanningReflectance";

        /// <summary>
        /// Mode of the DualStrip measurement device
        /// </summary>
        public const string DeviceModeDualStrip = "ScanningReflectanceDual";

        /// <summary>
        /// Mode of the Emissive measurement device
        /// </summary>
        public const string DeviceModeEmissive = "SingleEmission";

        /// <summary>
        /// Mode of the Ambient measurement device
        /// </summary>
        public const string DeviceModeAmbient = "SingleAmbientLight";

        /// <summary>
        /// IlluminationMode is read as an integer and only the value 1 counts as M0; any other
        /// value, or a missing attribute, counts as not M0.
        /// </summary>
        private const int IlluminationModeM0UVIncluded = 1;
        private const string IlluminationModeM3Polarized = "M3";
        private const string IlluminationModeAttributeName = "IlluminationMode";
        private const string IlluminationAttributeName = "Illumination";

        #endregion

        #region Variables

        private readonly IDeviceBrandingSet _deviceBrandingSet;
        private readonly IDeviceExtender _deviceExtender;
        private readonly IXRDeviceWrapper _deviceWrapper;
        /// <summary>
        /// Defaults to true so a new device is usable until the application explicitly withdraws
        /// it.
        /// </summary>
        private bool _isAvailableToApplication = true;

        #endregion

        #region Constructor

        ///<summary>
        /// Constructor
        ///</summary>
        ///<param name="deviceWrapper">The XRite device wrapper interface.</param>
        ///<param name="deviceBrandingSet">Required interface to get the branding configuration, this can be
        /// null but most functionality will depend on a branding set being present.</param>
        ///  <param name="deviceExtender">Required interface to allow the XRite device wrapper to be extended
        /// on a per Device basis, See <seealso cref="DeviceExtender"/> for further details.</param>
        public Device(IXRDeviceWrapper deviceWrapper, IDeviceBrandingSet deviceBrandingSet, IDeviceExtender deviceExtender)
        {
            // The wrapper is not checked for null; almost every member dereferences it, so it must
            // be provided.
            _deviceWrapper = deviceWrapper;
            _deviceBrandingSet = deviceBrandingSet;
            _deviceExtender = deviceExtender;
        }

        #endregion

        #region Branding

        /// <summary>
        /// Gets the wrapped XRite device.
        /// </summary>
        public IXRDeviceWrapper DeviceWrapper { get { return _deviceWrapper; } }

        /// <summary>
        /// The device branding interface.
        /// </summary>
        public IDeviceBrandingSet Branding { get { return _deviceBrandingSet; } }

        /// <summary>
        /// Gets a value indicating if the device has populated its branding data.
        /// </summary>
        public bool HasBranding { get { return _deviceBrandingSet != null; } }

        #endregion

        #region IXRDeviceWrapper

        ///<summary>
        /// The name of the device as defined by the server.
        ///</summary>
        public string Name { get { return DeviceWrapper.Name; } }

        /// <summary>
        /// String representation of the device.
        /// </summary>
        ///<returns>Device name.</returns>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// The display name of the device as defined by the server or from the branding set if one has been defined.
        /// </summary>
        public string DisplayName
        {
            get
            {
                // Falls back to the server name when there is no branding set or it has no custom
                // name.
                if (!HasBranding || !_deviceBrandingSet.HasCustomName)
                {
                    return DeviceWrapper.DisplayName;
                }
                return _deviceBrandingSet.CustomDisplayName;
            }
        }

        /// <summary>
        /// The model number of the device as defined by the server.
        /// </summary>
        public string ModelNumber { get { return DeviceWrapper.ModelNumber; } }

        /// <summary>
        /// The serial number of the device as defined by the server.
        /// </summary>
        public string SerialNumber { get { return DeviceWrapper.SerialNumber; } }

        /// <summary>
        /// The license number of the device as defined by the server.
        /// </summary>
        public string License { get { return DeviceWrapper.License; } }

        /// <summary>
        /// Device identifier is device serial number.
        /// </summary>
        public string DeviceId
        {
            get
            {
                string serialNumber = SerialNumber;
                // Serial numbers may carry padding; trimming keeps the same device's ID stable.
                // Null is passed through rather than turned into an empty string.
                return serialNumber != null ? serialNumber.Trim() : null;
            }
        }

        /// <summary>
        /// The chip ID as defined by the server.
        /// </summary>
        public string ChipId { get { return DeviceWrapper.ChipId; } }

        /// <summary>
        /// The Firmware Version as defined by the server.
        /// </summary>
        public string FirmwareVersionDescription { get { return DeviceWrapper.FirmwareVersionDescription; } }

        /// <summary>
        /// The Bootloader Version as defined by the server.
        /// </summary>
        public string BootloaderVersionDescription { get { return DeviceWrapper.BootloaderVersionDescription; } }

        /// <summary>
        /// Whether the device is available, enabled and connected, and has not been made unavailable by the application.
        /// </summary>
        public bool IsAvailableToApplication
        {
            get
            {
                // All four must hold; the application flag can only withdraw a device, never make
                // an unconnected one available.
                return DeviceWrapper.IsAvailable && DeviceWrapper.IsEnabled && DeviceWrapper.IsConnected && _isAvailableToApplication;
            }
            set { _isAvailableToApplication = value; }
        }

        /// <summary>
        /// Gets a value indicating whether is this Device is ready to calibrate.
        /// </summary>
        public bool IsReadyToCalibrate
        {
            get
            {
                if (!IsAvailableToApplication)
                {
                    return false;
                }

                // Availability was already checked above, so the raw status is read without
                // checking it again.
                XRCalibrationStatus calibrationStatus = GetCalibrationStatus(false);
                if (calibrationStatus == XRCalibrationStatus.Calibrating)
                {
                    return false;
                }

                // With no extender, the device counts as ready whenever it is available and not
                // calibrating.
                return _deviceExtender == null || _deviceExtender.IsReadyToCalibrate;
            }
        }

        private XRCalibrationStatus GetCalibrationStatus(bool checkAvailability)
        {
            // An unavailable device always reports NotCalibrated, whatever the wrapper holds.
            if (checkAvailability && !IsAvailableToApplication)
            {
                return XRCalibrationStatus.NotCalibrated;
            }
            return DeviceWrapper.CalibrationStatus;
        }

        /// <summary>
        /// Is not calibrated and is not ready to calibrate because of mode incompatibilities
        /// </summary>
        public bool IsNotCalibratedNotReadyToCalibrate
        {
            // CalibrationStatus already reports NotCalibrated when unavailable, so an unplugged
            // device falls into this state.
            get { return CalibrationStatus == XRCalibrationStatus.NotCalibrated && !IsReadyToCalibrate; }
        }

        /// <summary>
        /// Is not calibrated and is, in fact, ready to calibrate
        /// </summary>
        public bool IsNotCalibratedReadyToCalibrate
        {
            get { return CalibrationStatus == XRCalibrationStatus.NotCalibrated && IsReadyToCalibrate; }
        }

        /// <summary>
        /// Is calibrated but not currently in reflective mode
        /// </summary>
        public bool IsCalibratedNotAvailableToMeasureReflective
        {
            get { return CalibrationStatus == XRCalibrationStatus.Calibrated && !IsInReflectiveMeasurementMode; }
        }

        /// <summary>
        /// Whether the device is calibrating
        /// </summary>
        public bool IsCalibrating
        {
            get { return CalibrationStatus == XRCalibrationStatus.Calibrating; }
        }

        /// <summary>
        /// Gets a value indicating whether is this Device's Calibration Status currently.
        /// </summary>
        public XRCalibrationStatus CalibrationStatus
        {
            get { return GetCalibrationStatus(true); }
        }

        /// <summary>
        /// Send command to calibrate reflective devices.
        /// Sends this command only if <see cref="IsReadyToCalibrate"/> is true.
        /// </summary>
        public IXRReceiptWrapper SendCalibrateCommand()
        {
            // Returns null instead of throwing when not ready, so callers must handle a null
            // receipt.
            if (!IsReadyToCalibrate)
            {
                return null;
            }

            return DeviceWrapper.SendCalibrateCommand();
        }

        /// <summary>
        /// Gets calibration status description.
        /// Not thread safe!
        /// </summary>
        public string CalibrationStatusDescription
        {
            get
            {
                // Any status other than Calibrating or NotCalibrated, including values added
                // later, is described as calibrated.
                switch (CalibrationStatus)
                {
                    case XRCalibrationStatus.Calibrating:
                        return Resources.DeviceCalibrationStatusDescription_Calibrating;

                    case XRCalibrationStatus.NotCalibrated:
                        return Resources.DeviceCalibrationStatusDescription_NotCalibrated;

                    default:
                        return Resources.DeviceCalibrationStatusDescription_Calibrated;
                }
            }
        }

        /// <summary>
        /// Gets current mode description.
        /// </summary>
        /// <param name="preferredFilter">Filter mode preferred by user</param>
        public string CurrentModeDescription(MeasurementUVFilters preferredFilter)
        {
            // Single-illumination modes take the device's own mode; dual modes take the user's
            // preferred filter instead.
            string illuminationDescription = IsLimitedToM0IlluminationMode ? Resources.DeviceIlluminationMode_M0 : Resources.DeviceIlluminationMode_M2;
            string dualSpotIlluminationDescription;
            switch (preferredFilter)
            {
                case
                    MeasurementUVFilters.
                        UVFilterExcluded:
                    dualSpotIlluminationDescription = Resources.
                        DeviceIlluminationMode_M2;
                    break;
                case
                    MeasurementUVFilters.
                        UVFilterIncluded:
                    dualSpotIlluminationDescription = Resources.
                        DeviceIlluminationMode_M0;
                    break;
                default:
                    dualSpotIlluminationDescription = Resources.
                        DeviceIlluminationMode_None;
                    break;
            }

            // An unavailable device has a null mode name, which maps to Unknown and so falls
            // through to the calibration description.
            switch (CurrentMode)
            {
                case DeviceModes.Ambient:
                    return Resources.DeviceModeDescription_Ambient;

                case DeviceModes.Emissive:
                    return Resources.DeviceModeDescription_Emissive;

                case DeviceModes.Spot:
                    return String.Format(Resources.DeviceModeDescription_Spot_WithIllumination, illuminationDescription);

                case DeviceModes.DualSpot:
                    return String.Format(Resources.DeviceModeDescription_Spot_WithIllumination, dualSpotIlluminationDescription);

                case DeviceModes.Strip:
                    return String.Format(Resources.DeviceModeDescription_Strip_WithIllumination, illuminationDescription);

                case DeviceModes.DualStrip:
                    return String.Format(Resources.DeviceModeDescription_Strip_WithIllumination, dualSpotIlluminationDescription);
            }

            return Resources.DeviceModeDescription_Calibration;
        }

        /// <summary>
        /// Gets a value indicating if the device is in mode to measure.
        /// </summary>
        public bool IsAvailableToMeasureReflective
        {
            get { return CalibrationStatus == XRCalibrationStatus.Calibrated && IsInReflectiveMeasurementMode; }
        }

        public bool IsAvailableToMeasureDisplay
        {
            get
            {
                // An extender can only veto a ready device; it cannot make an unready one
                // available.
                bool isReady = IsAvailableToApplication && (CalibrationStatus == XRCalibrationStatus.Calibrated) && Modes.Contains(DeviceModes.Emissive);
                if (isReady && _deviceExtender != null)
                {
                    return _deviceExtender.IsAvailableToMeasureDisplay;
                }
                return isReady;
            }
        }

        /// <summary>
        /// Converts a device mode name to the enum representation.
        /// Returns <see cref="DeviceModes.Unknown"/> if not found.
        /// </summary>
        ///<param name="modeName">The device mode name to convert.</param>
        ///<returns>The modes enum.</returns>
        private static DeviceModes ConvertFromDeviceModeName(string modeName)
        {
            // Mode names are matched case-sensitively; any unknown name gives Unknown rather than
            // failing.
            switch (modeName)
            {
                case DeviceModeSpot:
                    return DeviceModes.Spot;

                case DeviceModeDualSpot:
                    return DeviceModes.DualSpot;

                case DeviceModeStrip:
                    return DeviceModes.Strip;

                case DeviceModeDualStrip:
                    return DeviceModes.DualStrip;

                case DeviceModeEmissive:
                    return DeviceModes.Emissive;

                case DeviceModeAmbient:
                    return DeviceModes.Ambient;

                default:
                    return DeviceModes.Unknown;
            }
        }

        //Reverses the function before... Take a device mode C# enum and create a device mode as C# string
        private static string ConvertFromDeviceMode(DeviceModes mode)
        {
            // Unknown and any unmapped value give null, which is then written to the wrapper as
            // the current mode.
            switch (mode)
            {
                case DeviceModes.Spot:
                    return DeviceModeSpot;

                case DeviceModes.DualSpot:
                    return DeviceModeDualSpot;

                case DeviceModes.Strip:
                    return DeviceModeStrip;

                case DeviceModes.DualStrip:
                    return DeviceModeDualStrip;

                case DeviceModes.Emissive:
                    return DeviceModeEmissive;

                case DeviceModes.Ambient:
                    return DeviceModeAmbient;

                default:
                    return null;
            }
        }

        private bool IsInReflectiveMeasurementMode
        {
            get
            {
                if (!IsAvailableToApplication)
                {
                    return false;
                }

                // This checks whether the current mode is one of the reflective modes.
                DeviceModes mode = CurrentMode;
                return mode == DeviceModes.Spot || mode == DeviceModes.DualSpot || mode == DeviceModes.Strip || mode == DeviceModes.DualStrip;
            }
        }

        /// <summary>
        /// Gets valid modes as determined by server for this device.
        /// NOTE: this should not be bothered by filtering, used only for access.
        /// Returns an empty list if there are not valid modes.
        /// </summary>
        public System.Collections.Generic.List<DeviceModes> Modes
        {
            // Unknown server modes show up as DeviceModes.Unknown entries rather than being
            // dropped.
            get { return ModeNames.ConvertAll(ConvertFromDeviceModeName); }
        }

        /// <summary>
        /// Gets the valid mode names.
        /// </summary>
        private System.Collections.Generic.List<string> ModeNames
        {
            get
            {
                return DeviceWrapper.Modes;
            }
        }

        ///<summary>
        /// The current mode as an enum. 
        ///Setting/Getting will be ignored if device is not configured or ready.
        ///</summary>
        public DeviceModes CurrentMode
        {
            get
            {
                return ConvertFromDeviceModeName(CurrentModeName);
            }
            set
            {
                CurrentModeName = ConvertFromDeviceMode(value);
            }
        }

        /// <summary>
        /// Gets or sets a value whether the board is locked or not.
        /// Will always return false if the IsAvailableToApplication is false.
        /// </summary>
        public bool IsLocked
        {
            get
            {
                if (!IsAvailableToApplication)
                {
                    return false;
                }

                bool isLocked = DeviceWrapper.IsLocked;

                return isLocked;
            }
            set
            {
                // The setter writes straight through even when the device is unavailable, unlike
                // the getter.
                DeviceWrapper.IsLocked = value;
            }
        }

        /// <summary>
        /// The current device mode by its name.
        /// Setting/Getting will be ignored if device is not configured or ready.
        /// </summary>
        private string CurrentModeName
        {
            get
            {
                if (!IsAvailableToApplication)
                {
                    return null;
                }

                return DeviceWrapper.CurrentModeName;
            }
            set
            {
                // Writes are silently dropped while unavailable, so a mode set then is not applied
                // later.
                if (!IsAvailableToApplication)
                {
                    return;
                }

                DeviceWrapper.CurrentModeName = value;
            }
        }

        /// <summary>
        /// <see cref="IXRDeviceWrapper.GetAttributeStringValue(string)"/>
        /// </summary>
        public string GetAttributeStringValue(string attributeName)
        {
            return _deviceWrapper.GetAttributeStringValue(attributeName);
        }

        /// <summary>
        /// <see cref="IXRDeviceWrapper.GetAttributeDoubleValue(string)"/>
        /// </summary>
        public double? GetAttributeDoubleValue(string attributeName)
        {
            return _deviceWrapper.GetAttributeDoubleValue(attributeName);
        }

        /// <summary>
        /// <see cref="IXRDeviceWrapper.GetAttributeIntValue(string)"/>
        /// </summary>
        public int? GetAttributeIntValue(string attributeName)
        {
            return _deviceWrapper.GetAttributeIntValue(attributeName);
        }

        private void CheckDeviceIsAvailable()
        {
            if (!IsAvailableToApplication)
            {
                // Command methods throw here, while property accessors quietly return defaults
                // when the device is unavailable.
                throw new ApplicationException("Should not make this call when device is not available, check IsAvailableToApplication first.");
            }
        }

        /// <summary>
        /// <see cref="IXRDeviceWrapper.SendCommand"/>
        /// </summary>
        public IXRReceiptWrapper SendCommand(IXRDeviceCommandWrapper command)
        {
            CheckDeviceIsAvailable();
            return DeviceWrapper.SendCommand(command);
        }

        /// <summary>
        /// <see cref="IXRDeviceWrapper.SendSetAttributeCommand(string,string)"/>
        /// </summary>
        public IXRReceiptWrapper SendSetAttributeCommand(string attribName, string attribValue)
        {
            CheckDeviceIsAvailable();
            return DeviceWrapper.SendSetAttributeCommand(attribName, attribValue);
        }

        /// <summary>
        /// <see cref="IXRDeviceWrapper.SendGetSupportedCommandsCommand"/>
        /// </summary>
        public IXRReceiptWrapper SendGetSupportedCommandsCommand()
        {
            CheckDeviceIsAvailable();
            return DeviceWrapper.SendGetSupportedCommandsCommand();
        }

        /// <summary>
        /// <see cref="IXRDeviceWrapper.SendMeasureCommand"/>
        /// </summary>
        public IXRReceiptWrapper SendMeasureCommand()
        {
            CheckDeviceIsAvailable();
            return DeviceWrapper.SendMeasureCommand();        
        }

        /// <summary>
        /// <see cref="IXRDeviceWrapper.SendCommandWithCallback"/>
        /// </summary>
        public void SendCommandWithCallback(IXRDeviceCommandWrapper command, XRDeviceCommandResponseCallback callback, System.Runtime.InteropServices.GCHandle userData, double timeout)
        {
            // Unlike the other send methods, this one does not check availability first.
            DeviceWrapper.SendCommandWithCallback(command, callback, userData, timeout);            
        }

        #endregion

        /// <summary>
        /// Gets a value indicating if device is in M0 illumination mode.
        /// </summary>
        public bool IsInM0IlluminationMode
        {
            get
            {
                var attribValue = DeviceWrapper.GetAttributeIntValue(IlluminationModeAttributeName);
                return attribValue == IlluminationModeM0UVIncluded;
            }
        }

        /// <summary>
        /// Whether the device is limited to M0 Illumination mode (does not apply to Eye-One Pro Gen2)
        /// </summary>
        public bool IsLimitedToM0IlluminationMode
        {
            // Without a branding set the device is not treated as an Eye-One Pro Gen2.
            get { return !(HasBranding && Branding.IsEyeOneProGen2) && IsInM0IlluminationMode; }
        }

        /// <summary>
        /// Whether the device is limited to M2 Illumination mode
        /// </summary>
        public bool IsLimitedToM2IlluminationMode
        {
            // Any value other than the M0 code, including a missing attribute, counts as M2.
            get { return !IsInM0IlluminationMode; }
        }

        /// <summary>
        /// Whether the device is limited to M3 illumination mode (polarized)
        /// </summary>
        public bool IsLimitedToM3IlluminationMode
        {
            get
            {
                string illuminationMode = DeviceWrapper.GetAttributeStringValue(IlluminationAttributeName);
                // Read from the separate Illumination string attribute, not IlluminationMode, so
                // it can hold at the same time as the M0 or M2 checks.
                return illuminationMode == IlluminationModeM3Polarized;
            }
        }

        /// <summary>
        /// Whether the device is not calibrating and is in ambient or emissive mode.
        /// </summary>
        public bool IsNotCalibratedNotReadyToCalibrateFromAbove
        {
            // CurrentMode is read twice; a mode change between the two reads can give a mixed
            // result.
            get { return CalibrationStatus != XRCalibrationStatus.Calibrating && (CurrentMode == DeviceModes.Ambient || CurrentMode == DeviceModes.Emissive); }
        }

        /// <summary>
        /// Whether the device is not calibrating and is in spot or strip mode.
        /// </summary>
        public bool IsNotCalibratedNotReadyToCalibrateFromBelow
        {
            get { return CalibrationStatus != XRCalibrationStatus.Calibrating && (CurrentMode == DeviceModes.Spot || CurrentMode == DeviceModes.Strip); }
        }
    }
}
