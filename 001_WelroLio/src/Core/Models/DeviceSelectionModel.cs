/*
 * Tracks which measurement device is selected from the device center's list and keeps that choice
 * valid as devices arrive or change. Each arrival or update re-runs the defaulting rules under a
 * lock and then raises DevicesUpdated through the delegate helper. The choice is remembered by
 * name in the options model only when set through the public SelectedDevice property; automatic
 * choices leave the saved name untouched.
 */
using System;
using System.Collections.Generic;
using WelroLio.Core.Device;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using WelroLio.UI.Core;
using XRite.DeviceServices;

namespace WelroLio.Core.Models
{
    [InjectedSingleton]
    public class DeviceSelectionModel : DisposableBase, IDeviceSelectionModel
    {
        public event Action DevicesUpdated;
        private readonly object _lockObject = new object();

        private readonly IDeviceCenter _deviceCenter;
        private readonly IDelegateHelper _delegateHelper;
        private readonly IOptionsModel _optionsModel;
        private readonly IFocusManager _focusManager;

        private IDevice _selectedDevice;

        public DeviceSelectionModel(IDeviceCenter deviceCenter, IDelegateHelper delegateHelper, IOptionsModel optionsModel, IFocusManager focusManager)
        {
            _deviceCenter = deviceCenter;
            _delegateHelper = delegateHelper;
            _optionsModel = optionsModel;
            _focusManager = focusManager;
            SetDefaultSelectedDevice();
            RegisterListeners();
        }

        /// <summary>
        /// Unsubscribes the handler added in RegisterListeners so the device center no longer calls
        /// into this disposed model.
        /// </summary>
        protected override void OnDispose()
        {
            _deviceCenter.DeviceUpdateReceived -= OnDeviceUpdateReceived;
        }

        private void RegisterListeners()
        {
            _deviceCenter.DeviceUpdateReceived += OnDeviceUpdateReceived;
        }

        private void OnDeviceUpdateReceived(IDevice device, XRDeviceCenterDeviceChangeType changeType)
        {
            lock (_lockObject)
            {
                // Only arrivals and updates trigger reselection; other change types are ignored
                // here, so a selection that has left the list is cleared at the next arrival or
                // update.
                if (changeType == XRDeviceCenterDeviceChangeType.XRDeviceCenterDeviceChangeTypeArrived || changeType == XRDeviceCenterDeviceChangeType.XRDeviceCenterDeviceChangeTypeUpdated)
                {
                    SetDefaultSelectedDevice();
                    _delegateHelper.BeginInvoke(DevicesUpdated);
                }
            }
        }

        /// <summary>
        /// Three steps in order: drop a selection that has left the list, prefer the device saved
        /// in options, then fall back to the first listed device. Example: saved name B and only A
        /// present, so A is chosen; when B later arrives and is available to the application, step
        /// two replaces A with B.
        /// </summary>
        private void SetDefaultSelectedDevice()
        {
            // If a device is currently selected but no longer available
            // deselect it and select a new default.
            if (SelectedDevice != null && !Devices.Contains(SelectedDevice))
            {
                SetSelectedDevice(null);
            }

            // If not selected, try and match up device from options
            var lastDeviceName = _optionsModel.LastSelectedDeviceName;
            if (SelectedDeviceName != lastDeviceName)
            {
                var device = _deviceCenter.GetDevice(lastDeviceName);
                if (device != null && device.IsAvailableToApplication)
                {
                    SetSelectedDevice(device);
                }
            }

            // If still not selected, select the first one in the list
            if (SelectedDevice == null && Devices.Count > 0)
            {
                SetSelectedDevice(Devices[0]);
            }
        }

        public IList<IDevice> Devices
        {
            get { return _deviceCenter.Devices; }
        }

        public bool HasDevices
        {
            get { return _deviceCenter.HasDevices; }
        }

        public IDevice SelectedDevice
        {
            get { return _selectedDevice; }
            set { SetSelectedDevice(value, true); }
        }

        /// <summary>
        /// storeSelection defaults to false so the defaulting steps never overwrite the saved name;
        /// only the public setter passes true.
        /// </summary>
        private void SetSelectedDevice(IDevice value, bool storeSelection=false)
        {
            _selectedDevice = value;
            if (storeSelection)
                StoreSelectedDeviceName();
        }

        public void StoreSelectedDeviceName()
        {
            if (HasSelectedDevice)
            {
                _optionsModel.LastSelectedDeviceName = SelectedDevice.Name;
            }
        }

        public bool HasSelectedDevice
        {
            get { return (SelectedDevice != null); }
        }

        public string SelectedDeviceName
        {
            get { return HasSelectedDevice ? SelectedDevice.Name : null; }
        }

        public string SelectedDeviceDisplayName
        {
            // With nothing selected, falls back to the saved device name so the last choice can
            // still be shown.
            get { return HasSelectedDevice ? SelectedDevice.DisplayName : _optionsModel.LastSelectedDeviceName; }
        }
    }
}
