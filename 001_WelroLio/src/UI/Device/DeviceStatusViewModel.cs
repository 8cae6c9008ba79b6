/*
 * View model for the device status panel. It derives images, texts, flags and commands from the
 * device state tracker's active device and that device's branding. The constructor subscribes to
 * the tracker's PropertyChanged, and OnDispose unsubscribes. A change of active device installs a
 * new settings control and re-notifies every property. A ready-to-measure change refreshes only
 * the message text. Any other tracker change refreshes the measurement-mode bindings and command
 * state. Most getters return null or false until IsDeviceCurrentlySelected is true, and only then
 * read ActiveDevice.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using WelroLio.Core.Config;
using WelroLio.Core.Device;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Core.Utility;
using WelroLio.UI.Command;
using WelroLio.Properties;

namespace WelroLio.UI.Device
{
    [InjectedSingleton]
    public class DeviceStatusViewModel : ViewModelDispatcherBase<IDeviceStatusView>, IDeviceStatusViewModel
    {
        private readonly IDeviceStateTracker _deviceStateTracker;
        private readonly IImageCache _imageCache;
        private readonly IDeviceControlSelector _deviceControlSelector;

        public DeviceStatusViewModel(IDeviceStateTracker deviceStateTracker, 
            IImageCache imageCache, 
            IDeviceControlSelector deviceControlSelector,
            IDispatcherWrapper dispatcherWrapper) : base(dispatcherWrapper)
        {
            _deviceStateTracker = deviceStateTracker;
            _imageCache = imageCache;
            _deviceControlSelector = deviceControlSelector;

            // The handler stays attached for the object's lifetime until OnDispose removes it.
            RegisterListeners();
        }

        private void RegisterListeners()
        {
            _deviceStateTracker.PropertyChanged += OnDeviceStateTrackerPropertyChanged;
        }

        private void OnDeviceStateTrackerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ActiveDevice":
                    // Both steps touch the view, so they go through SafeDispatch. The settings
                    // control is replaced before the properties are re-notified.
                    SafeDispatch(() => {SetSettingsControl();NotifyAllPublicPropertiesChanged();});
                    break;

                case "ReadyToMeasureStatus":
                    // Of this view model's properties, only DeviceMessageText reads
                    // ReadyToMeasureStatus.
                    NotifyPropertyChanged("DeviceMessageText");
                    break;

                // Any other tracker change refreshes the measurement-mode bindings and re-queries
                // CanExecute.
                default:
                    NotifyPropertyChanged("IsMeasurementModeSetVisible");
                    NotifyPropertyChanged("IsMeasurementModeSetEnabled");
                    NotifyPropertyChanged("MeasurementModes");
                    NotifyPropertyChanged("CurrentMeasurementMode");
                    ForceCommandCanExecuteCheck();
                    break;
            }
        }


        private void SetSettingsControl()
        {
            // With no active device the method returns, and the previous settings control stays in
            // the view.
            if(!_deviceStateTracker.HasActiveDevice)
            {
                return;
            }

            // The selector returns a type, possibly an interface, and the injection container
            // resolves it to an instance. The cast then requires that instance to be a UIElement.
            Type controlType = _deviceControlSelector.GetSettingsControlType(ActiveDevice);
            object control = InjectionContainerHolder.GetInstance(controlType);
            View.SetSettingsControl((UIElement) control);
        }

        protected override void OnDispose()
        {
            // Removes the handler added in RegisterListeners, so the tracker no longer holds a
            // reference to this object.
            _deviceStateTracker.PropertyChanged -= OnDeviceStateTrackerPropertyChanged;
        }


        /// <summary>
        /// Callers read this only after checking IsDeviceCurrentlySelected; the getters rely on a
        /// selected device meaning a non-null ActiveDevice.
        /// </summary>
        private IDevice ActiveDevice
        {
            get
            {
                return _deviceStateTracker.ActiveDevice;
            }
        }

        #region IDeviceStatusViewModel Members

        public bool IsDeviceCurrentlySelected
        {
            get
            {
                return _deviceStateTracker.IsDeviceCurrentlySelected;
            }
        }

        public string DisplayName
        {
            get
            {
                if (!IsDeviceCurrentlySelected)
                    return null;

                return ActiveDevice.DisplayName;
            }
        }

        public BitmapSource DeviceImage
        {
            get
            {
                if (!IsDeviceCurrentlySelected)
                    return null;

                // Calibration states are checked first. Any not-calibrated state, or a calibration
                // in progress, shows the calibrate image. A calibrated device shows the measure
                // image whether or not it can measure reflectively yet. Any other state shows no
                // image.
                if (ActiveDevice.IsNotCalibratedNotReadyToCalibrateFromAbove
                    || ActiveDevice.IsNotCalibratedNotReadyToCalibrateFromBelow
                    || ActiveDevice.IsNotCalibratedReadyToCalibrate
                    || ActiveDevice.CalibrationStatus.Equals(XRite.DeviceServices.XRCalibrationStatus.Calibrating))
                {
                    return ActiveDevice.Branding.CalibrateImage;
                }

                if (ActiveDevice.IsCalibratedNotAvailableToMeasureReflective
                    || ActiveDevice.IsAvailableToMeasureReflective)
                {
                    return ActiveDevice.Branding.MeasureImage;
                }

                return null;
            }
        }

        public bool IsArrowImageVisible
        {
            get
            {
                if (!IsDeviceCurrentlySelected)
                    return false;

                // The arrow is hidden while the device is ready to calibrate, is calibrating, or
                // can measure reflectively. For example, a device that is not calibrated and not
                // ready from above shows the arrow.
                return !ActiveDevice.IsNotCalibratedReadyToCalibrate
                        && !ActiveDevice.CalibrationStatus.Equals(XRite.DeviceServices.XRCalibrationStatus.Calibrating)
                        && !ActiveDevice.IsAvailableToMeasureReflective;
            }
        }

        public BitmapImage ArrowImage
        {
            get
            {
                if (!IsDeviceCurrentlySelected)
                    return null;

                // Checked in order, and the first match wins; no other state has an arrow image.
                if (ActiveDevice.IsNotCalibratedNotReadyToCalibrateFromAbove)
                {
                    return _imageCache.GetImage("ArrowCalibrateFromAbove.png");
                }
                if (ActiveDevice.IsNotCalibratedNotReadyToCalibrateFromBelow)
                {
                    return _imageCache.GetImage("ArrowCalibrateFromBelow.png");
                }
                if (ActiveDevice.IsCalibratedNotAvailableToMeasureReflective)
                {
                    return _imageCache.GetImage("ArrowEmissiveFromAbove.png");
                }

                return null;
            }
        }

        public string DetailedInstructions
        {
            get
            {
                if (!IsDeviceCurrentlySelected)
                    return null;

                return ActiveDevice.Branding.DetailedInstructions;
            }
        }

        public string SerialNumber
        {
            get
            {
                if (!IsDeviceCurrentlySelected)
                    return null;

                return ActiveDevice.SerialNumber;
            }
        }

        public string FirmwareVersion
        {
            get
            {
                if (!IsDeviceCurrentlySelected)
                    return null;

                return ActiveDevice.FirmwareVersionDescription;
            }
        }

        /// <summary>
        /// The measurement-mode properties read the tracker directly, with no selected-device
        /// check. The default branch of the tracker handler re-notifies them.
        /// </summary>
        public bool IsMeasurementModeSetVisible
        {
            get
            {
                return _deviceStateTracker.CanSetMeasurementMode;
            }
        }

        public bool IsMeasurementModeSetEnabled
        {
            get
            {
                return _deviceStateTracker.CanChangeMeasurementMode;
            }
        }

        public System.Collections.Generic.List<DeviceModeSelection> MeasurementModes
        {
            get
            {
                return _deviceStateTracker.MeasurementModes;
            }
        }

        public DeviceModeSelection CurrentMeasurementMode
        {
            get { return _deviceStateTracker.CurrentMeasurementMode; }
            // Passes the chosen mode to the tracker; no change notification is raised here.
            set { _deviceStateTracker.CurrentMeasurementMode = value; }
        }

        public string DeviceMessageText
        {
            get
            {
                if (!IsDeviceCurrentlySelected)
                    return null;

                // The message priority is: not ready to calibrate, ready to calibrate (text from
                // the branding), calibrating, calibrated but not able to measure reflectively.
                // Only then does the tracker's ReadyToMeasureStatus choose the text.
                if (ActiveDevice.IsNotCalibratedNotReadyToCalibrateFromAbove
                    || ActiveDevice.IsNotCalibratedNotReadyToCalibrateFromBelow)
                {
                    return Resources.DeviceStatusViewModel_NotCalibratedNotReady;
                }
                if (ActiveDevice.IsNotCalibratedReadyToCalibrate)
                {
                    return ActiveDevice.Branding.IsNotCalibratedReadyToCalibrateInstructions;
                }
                if (ActiveDevice.CalibrationStatus.Equals(XRite.DeviceServices.XRCalibrationStatus.Calibrating))
                {
                    return Resources.DeviceStatusViewModel_Calibrating;
                }
                if (ActiveDevice.IsCalibratedNotAvailableToMeasureReflective)
                {
                    return Resources.DeviceStatusViewModel_CalibratedNotReadyToMeasure;
                }


                switch (_deviceStateTracker.ReadyToMeasureStatus)
                {
                    case MeasurementAvailableStatuses.ReadyButAppNotInFocus:
                        return Resources.DeviceStatusViewModel_ReadyButAppNotInFocus;

                    case MeasurementAvailableStatuses.ReadyButColorListIsReadOnly:
                        return Resources.DeviceStatusViewModel_ReadyButColorListIsReadOnly;

                    case MeasurementAvailableStatuses.ReadyAndAvailable:
                        return Resources.DeviceStatusViewModel_ReadyAndAvailable;

                    default:
                        // Any ReadyToMeasureStatus other than the three handled values throws from
                        // this getter.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }


        public bool AreCalibrateAndClearCommandsVisible
        {
            get
            {
                if (!IsDeviceCurrentlySelected)
                    return false;

                // Both branding flags must be true for the calibrate and clear buttons to show.
                return ActiveDevice.Branding.SupportsSwInitiatedCalibration && 
                       ActiveDevice.Branding.SupportsClearingMeasurements;
            }
        }

        private RelayCommand _calibrateDeviceCommand;
        public ICommand CalibrateDeviceCommand
        {
            get
            {
                // Created on first access and then reused. CanCalibrateDevice is evaluated again
                // when the default tracker branch calls ForceCommandCanExecuteCheck.
                return _calibrateDeviceCommand ??
                       (_calibrateDeviceCommand = new RelayCommand(CalibrateDevice, CanCalibrateDevice));
            }
        }

        private bool CanCalibrateDevice()
        {
            // Short-circuits, so ActiveDevice is read only when a device is selected.
            return IsDeviceCurrentlySelected && 
                   ActiveDevice.IsReadyToCalibrate;
        }

        private void CalibrateDevice()
        {
            // Raises the shared routed calibrate command with the view as its target. The view
            // must also be an IInputElement, or the cast fails.
            DeviceCommands.CalibrateDeviceCommand.Execute(null, (IInputElement)View);
        }

        public ICommand ClearMeasurementsCommand
        {
            // Exposes the shared routed command itself, with no local CanExecute logic.
            get { return DeviceCommands.ClearMeasurementsCommand; }
        }

        public bool IsCalibrateProgressVisible
        {
            get
            {
                // Short-circuits like CanCalibrateDevice, so an unselected device gives false
                // without reading ActiveDevice.
                return IsDeviceCurrentlySelected &&
                    ActiveDevice.CalibrationStatus.Equals(XRite.DeviceServices.XRCalibrationStatus.Calibrating);
            }
        }

        #endregion
    }
}
