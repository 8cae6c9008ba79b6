/*
 * Wraps the app-wide device state tracker and republishes its changes as two narrower
 * notifications, working out both values from the tracker's active device on each read. It
 * remembers the last active id and calibration flag, so an event is raised only when one of them
 * really differs; an event from the wrapped tracker that changes neither is not passed on.
 */
using System.ComponentModel;
using WelroLio.Core.Config;
using WelroLio.Core.StateTrackers;
using XRite.DeviceServices;

namespace WelroLio.Capsure.Core.Device
{
    /// <summary>
    /// The app's active device as the sync screen sees it: its id is the device's serial number. "HasActiveDevice" is
    /// raised when the active device id changes, "IsActiveDeviceCalibrating" when its calibration starts or ends.
    /// </summary>
    [InjectedSingleton]
    public class SyncDeviceStateTracker : ISyncDeviceStateTracker
    {
        private readonly IDeviceStateTracker _deviceStateTracker;
        /// <summary>
        /// Starts null, the same value ActiveDeviceId gives when no device is active, so no event
        /// fires until a device appears.
        /// </summary>
        private string _lastActiveDeviceId;
        private bool _wasActiveDeviceCalibrating;

        public event PropertyChangedEventHandler PropertyChanged;

        public SyncDeviceStateTracker(IDeviceStateTracker deviceStateTracker)
        {
            _deviceStateTracker = deviceStateTracker;
            _deviceStateTracker.PropertyChanged += OnDeviceStateTrackerPropertyChanged;
        }

        private void OnDeviceStateTrackerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var activeDeviceId = ActiveDeviceId;
            // Compared by value, so switching from one device to another fires the event too, not
            // only a device appearing or going away.
            if (activeDeviceId != _lastActiveDeviceId)
            {
                _lastActiveDeviceId = activeDeviceId;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("HasActiveDevice"));
            }
            var isCalibrating = IsActiveDeviceCalibrating;
            if (isCalibrating != _wasActiveDeviceCalibrating)
            {
                _wasActiveDeviceCalibrating = isCalibrating;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsActiveDeviceCalibrating"));
            }
        }

        public bool HasActiveDeviceId => !string.IsNullOrEmpty(ActiveDeviceId);

        public string ActiveDeviceId
        {
            get
            {
                var device = _deviceStateTracker.ActiveDevice;
                // An active device that is not available to the application gives null, so it
                // counts as no device.
                return device != null && device.IsAvailableToApplication ? device.SerialNumber : null;
            }
        }

        public bool IsActiveDeviceCalibrating
        {
            get
            {
                var device = _deviceStateTracker.ActiveDevice;
                // Unlike ActiveDeviceId, this does not check whether the device is available to
                // the application.
                return device != null && device.CalibrationStatus == XRCalibrationStatus.Calibrating;
            }
        }

        /// <summary>
        /// Goes through HasActiveDeviceId, so an unavailable active device gives null rather than
        /// its License.
        /// </summary>
        public string ActiveDeviceSecurityKey => HasActiveDeviceId ? _deviceStateTracker.ActiveDevice.License : null;
    }
}
