/*
 * Keeps one device item, with its palette, for each measuring device the device center reports as
 * usable, and adds or removes these items as device updates arrive. The constructor subscribes to
 * palette changes, app focus, device updates, calibration requests and measured colors. Device
 * events are ignored until ListenForDeviceCenterEvents changes from false to true, and that change
 * replays every known device. Measured sets are converted asynchronously and appended to a target
 * palette. The active device is resolved lazily, and its Spot and Strip mode list is trimmed to
 * what the device supports; stored modes are pushed to devices while the app has focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Device;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.ItemObjectSupport;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Properties;
using WelroLio.UI.Command;
using XRite.DeviceServices;
using WelroLio.UI.Models;

namespace WelroLio.Core.StateTrackers
{
    [InjectedSingleton]
    public class DeviceStateTracker : ViewModelBase, IDeviceStateTracker
    {
        private readonly IPaletteStateTracker _paletteStateTracker;
        private readonly IItemStateTracker _itemStateTracker;
        private readonly IDeviceCenter _deviceCenter;
        private readonly IFocusManager _focusManager;
        private readonly IOptionsModel _optionsModel;
        private readonly IDeviceAppLevelModel _deviceAppLevelModel;
        private readonly IItemCommandHandlerLogic _itemCommandHandlerLogic;
        private readonly IDeviceItemCommandHandlerLogic _deviceItemCommandHandlerLogic;
        private readonly IDialogShower _dialogShower;
        private readonly IPaletteCommandHandlerLogic _paletteCommandHandlerLogic;
        private readonly IMeasurementSetConverterBase _measurementSetConverter;
        private readonly IDeviceMeasurementTargetLogic _deviceMeasurementTargetLogic;
        /// <summary>
        /// Nullable so the setter can tell the first assignment from null apart from a later
        /// change; the getter treats null as false.
        /// </summary>
        private bool? _listenForDeviceCenterEvents;
        private IDevice _activeDevice;
        /// <summary>
        /// Cached mode list for the active device; SetActiveDevice clears it so the next
        /// MeasurementModes read rebuilds it.
        /// </summary>
        private List<DeviceModeSelection> _measurementModes;
        /// <summary>
        /// True once the current mode list has been filtered against the device's modes; a rebuilt
        /// list resets it.
        /// </summary>
        private bool _unsupportedMeasurementModesRemoved;
        /// <summary>
        /// Serialises UpdateItemListForDevice so the dictionary and the device palettes container
        /// are changed by one thread at a time.
        /// </summary>
        private readonly object _lockObject = new object();
        /// <summary>
        /// Device to item map, created on first use by DeviceItemDictionary and kept in step with
        /// the items under the device palettes root.
        /// </summary>
        private Dictionary<IDevice, IDeviceItem> _deviceItemDictionary;
        /// <summary>
        /// Holds the measurement set from OnMeasuredColorsReceived until EndConvert disposes it;
        /// EndConvert also reads _targetPalette, and both hold values from the most recent arrival.
        /// </summary>
        private IXRMeasurementSetWrapper _lastMeasurementSet;
        private Palette _targetPalette;

        public DeviceStateTracker(IPaletteStateTracker paletteStateTracker, IItemStateTracker itemStateTracker,
            IDeviceCenter deviceCenter, IFocusManager focusManager, IOptionsModel optionsModel,
            IDeviceAppLevelModel deviceAppLevelModel, IItemCommandHandlerLogic itemCommandHandlerLogic,
            IDeviceItemCommandHandlerLogic deviceItemCommandHandlerLogic, IDialogShower dialogShower,
            IPaletteCommandHandlerLogic paletteCommandHandlerLogic, IMeasurementSetConverterBase measurementSetConverter,
            IDeviceMeasurementTargetLogic deviceMeasurementTargetLogic)
        {
            _paletteStateTracker = paletteStateTracker;
            _itemStateTracker = itemStateTracker;
            _deviceCenter = deviceCenter;
            _focusManager = focusManager;
            _optionsModel = optionsModel;
            _deviceAppLevelModel = deviceAppLevelModel;
            _itemCommandHandlerLogic = itemCommandHandlerLogic;
            _deviceItemCommandHandlerLogic = deviceItemCommandHandlerLogic;
            _dialogShower = dialogShower;
            _paletteCommandHandlerLogic = paletteCommandHandlerLogic;
            _measurementSetConverter = measurementSetConverter;
            _deviceMeasurementTargetLogic = deviceMeasurementTargetLogic;
            // Going from null to false does not run the device sweep in the setter; only a later
            // false-to-true assignment does.
            ListenForDeviceCenterEvents = false;
            RegisterListeners();
        }

        private void RegisterListeners()
        {
            _paletteStateTracker.PropertyChanged += OnPaletteStateTrackerPropertyChanged;
            _focusManager.FocusChanged += OnFocusChanged;

            _deviceCenter.DeviceUpdateReceived += OnDeviceUpdateReceived;
            _deviceCenter.CalibrationNeeded += OnCalibrationNeeded;
            _deviceCenter.MeasuredColorsReceived += OnMeasuredColorsReceived;
        }

        protected override void OnDispose()
        {
            _paletteStateTracker.PropertyChanged -= OnPaletteStateTrackerPropertyChanged;
            _focusManager.FocusChanged -= OnFocusChanged;

            _deviceCenter.DeviceUpdateReceived -= OnDeviceUpdateReceived;
            _deviceCenter.CalibrationNeeded -= OnCalibrationNeeded;
            _deviceCenter.MeasuredColorsReceived -= OnMeasuredColorsReceived;

            // Detaches the palette handlers that UpdateItemListForDevice attached to each device
            // item's palette.
            foreach (IDeviceItem deviceItem in _itemStateTracker.DevicePalettesRootItem.Items)
            {
                deviceItem.Palette.PropertyChanged -= OnDevicePalettePropertyChanged;
            }
        }

        public bool ListenForDeviceCenterEvents
        {
            get { return (_listenForDeviceCenterEvents ?? false); }
            set
            {
                // The sweep runs only for false to true: null to true, true to true and any
                // assignment of false skip it.
                var oldValue = _listenForDeviceCenterEvents;
                _listenForDeviceCenterEvents = value;

                // only update devices after device initialization
                if (oldValue.HasValue && !oldValue.Value && _listenForDeviceCenterEvents.Value)
                {
                    // Updates that arrived while listening was off were dropped by
                    // ProcessDeviceUpdate, so every current device is processed again here.
                    foreach (var device in _deviceCenter.Devices)
                    {
                        ProcessDeviceUpdate(device);
                    }
                }
            }
        }

        public IDevice ActiveDevice
        {
            get
            {
                // SetActiveDevice leaves the field null when there are no devices, so later reads
                // try again.
                if (!HasActiveDevice)
                {
                    SetActiveDevice();
                }
                return _activeDevice;
            }
            private set
            {
                _activeDevice = value;
                // Most public properties are derived from the active device, so all of them are
                // announced as changed.
                NotifyAllPublicPropertiesChanged();
            }
        }

        private void SetActiveDevice()
        {
            if (!_deviceCenter.HasDevices) return;

            // Forces MeasurementModes to rebuild the list for whichever device is chosen below.
            _measurementModes = null;
            IDevice device;
            // A selected device item picks the device whose DisplayName equals the item's
            // UnfilteredName; First throws if no device matches. Otherwise the first device is
            // used.
            if (IsDeviceCurrentlySelected)
            {
                var deviceItem = (IDeviceItem)_itemStateTracker.CurrentItem;
                device = _deviceCenter.Devices.First(each => each.DisplayName == deviceItem.UnfilteredName);
            }
            else
            {
                device = _deviceCenter.Devices.First();
            }
            ActiveDevice = device;
        }

        public bool HasActiveDevice
        {
            get { return (_activeDevice != null); }
        }

        private Palette ActiveDevicePalette
        {
            get
            {
                var deviceItem = GetDeviceItem(ActiveDevice);
                return deviceItem != null ? deviceItem.Palette : null;
            }
        }

        /// <summary>
        /// Looks in the dictionary first, then falls back to the current item when its DeviceInfo
        /// is the same device instance; null or unknown devices give null.
        /// </summary>
        private IDeviceItem GetDeviceItem(IDevice device)
        {
            IDeviceItem deviceItem;
            if (device == null) return null;
            if (DeviceItemDictionary.TryGetValue(device, out deviceItem)) return deviceItem;

            var lastDeviceItem = _itemStateTracker.CurrentItem as IDeviceItem;
            if (lastDeviceItem != null && ReferenceEquals(lastDeviceItem.DeviceInfo, device))
            {
                return lastDeviceItem;
            }
            return null;
        }

        public bool ActiveDeviceSupportsActivation
        {
            get { return IsDeviceAuthorized(ActiveDevice, DeviceActions.Activation); }
        }

        private bool IsDeviceAuthorized(IDevice device, DeviceActions requestedDeviceAction)
        {
            if (device == null) return false;

            return _deviceAppLevelModel.IsDeviceActionAllowed(device, requestedDeviceAction);
        }

        public bool IsDeviceCurrentlySelected
        {
            get { return _itemStateTracker.CurrentItem is IDeviceItem; }
        }

        /// <summary>
        /// Checks run in order and the first failing one decides. Example: an unfocused app with a
        /// device able to measure returns ReadyButAppNotInFocus even if the palette is read-only.
        /// </summary>
        public MeasurementAvailableStatuses ReadyToMeasureStatus
        {
            get
            {
                if (ActiveDevice == null || !ActiveDevice.IsAvailableToMeasureReflective) return MeasurementAvailableStatuses.NotReady;
                if (!_focusManager.IsFocused) return MeasurementAvailableStatuses.ReadyButAppNotInFocus;

                var devicePalette = ActiveDevicePalette;
                if (devicePalette == null) return MeasurementAvailableStatuses.NotReady;
                if (!devicePalette.CanSystemAddColors) return MeasurementAvailableStatuses.ReadyButColorListIsReadOnly;

                return MeasurementAvailableStatuses.ReadyAndAvailable;
            }
        }

        public bool CanSetMeasurementMode
        {
            get { return (HasActiveDevice && ActiveDevice.Branding.SupportsUserModeSelection); }
        }

        // there are no device modes to change in complete stop availability mode
        public bool CanChangeMeasurementMode
        {
            // Requires brand support for user mode selection, a device able to measure
            // reflectively, and at least two modes left after filtering.
            get { return (CanSetMeasurementMode && ActiveDevice.IsAvailableToMeasureReflective && MeasurementModes.Count > 1); }
        }

        public List<DeviceModeSelection> MeasurementModes
        {
            get
            {
                if (!HasActiveDevice) return null;

                if (_measurementModes == null)
                {
                    GenerateDefaultMeasurementDeviceModes();
                }
                // Called on every read; after the first successful filter it returns at once, but
                // while the device cannot measure reflectively filtering is retried on later
                // reads.
                RemoveUnsupportedMeasurementDeviceModes();
                return _measurementModes;
            }
        }

        private void GenerateDefaultMeasurementDeviceModes()
        {
            _measurementModes = new List<DeviceModeSelection>
            {
                new DeviceModeSelection(DeviceModes.Spot),
                new DeviceModeSelection(DeviceModes.Strip),
            };
            _unsupportedMeasurementModesRemoved = false;
        }

        private void RemoveUnsupportedMeasurementDeviceModes()
        {
            if (_unsupportedMeasurementModesRemoved) return;
            if (!(HasActiveDevice && ActiveDevice.IsAvailableToMeasureReflective)) return;

            var activeDeviceModes = ActiveDevice.Modes;
            // Walks backwards so RemoveAt does not shift entries not yet visited. Example: a
            // device with only Spot turns [Spot, Strip] into [Spot].
            for (var index = _measurementModes.Count - 1; index >= 0; index--)
            {
                if (!activeDeviceModes.Contains(_measurementModes[index].DeviceMode))
                {
                    _measurementModes.RemoveAt(index);
                }
            }
            _unsupportedMeasurementModesRemoved = true;
        }

        public DeviceModeSelection CurrentMeasurementMode
        {
            get
            {
                if (!HasActiveDevice) return null;

                var deviceName = ActiveDevice.Name;

                var storedMode = _optionsModel.GetDeviceMode(deviceName);
                var currentMode = MeasurementModes.FirstOrDefault(each => each.DeviceMode == storedMode);
                // A stored mode missing from the list, such as one never set, falls back to the
                // first mode, which is written back to the options.
                if (currentMode == null)
                {
                    currentMode = MeasurementModes.First();
                    _optionsModel.SetDeviceMode(deviceName, currentMode.DeviceMode);
                }
                return currentMode;
            }
            set
            {
                if (value == null) return;

                _optionsModel.SetDeviceMode(ActiveDevice.Name, value.DeviceMode);
                // After storing the choice, applies it to the active device right away, provided
                // the app is focused and the device is available.
                SetDeviceModeFromFocus(ActiveDevice, _focusManager.IsFocused, true);
            }
        }

        public void ClearMeasurements()
        {
            var devicePalette = ActiveDevicePalette;
            if (devicePalette == null) return;

            // Without an active device palette this method does nothing.
            devicePalette.Colors.Clear();

            // set color selection to null so we don't have treeview issues when clearing color lists
            _paletteCommandHandlerLogic.SelectColor(null);
        }

        private void OnPaletteStateTrackerPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Changing the palette property re-resolves the active device; with no devices
            // connected the previous one is kept.
            if (e.PropertyName == "Palette")
            {
                SetActiveDevice();
            }
        }

        private void OnFocusChanged(bool isFocused)
        {
            // Stored modes are applied only while focused, and ReadyToMeasureStatus depends on
            // focus, so both are refreshed.
            SetDeviceModeFromFocus(isFocused, true);
            NotifyPropertyChanged("ReadyToMeasureStatus");
        }

        private void SetDeviceModeFromFocus(bool isFocused, bool checkConnection)
        {
            foreach (var device in _deviceCenter.Devices)
            {
                SetDeviceModeFromFocus(device, isFocused, checkConnection);
            }
        }

        private void SetDeviceModeFromFocus(IDevice device, bool isFocused, bool checkConnection)
        {
            // checkConnection skips devices not available to the application;
            // UpdateItemListForDevice passes false because its path has already checked
            // availability.
            if (checkConnection && !device.IsAvailableToApplication) return;

            var currentMode = _optionsModel.GetDeviceMode(device.Name);

            // The mode changes only when the app is focused, the device can measure reflectively,
            // and the device's mode differs from the stored one; losing focus leaves device modes
            // as they are.
            var changeDeviceMode = (isFocused && device.IsAvailableToMeasureReflective && device.CurrentMode != currentMode);
            if (changeDeviceMode)
            {
                device.CurrentMode = currentMode;
            }
        }

        private void OnDeviceUpdateReceived(IDevice device, XRDeviceCenterDeviceChangeType changeType)
        {
            ProcessDeviceUpdate(device);
        }

        private void ProcessDeviceUpdate(IDevice device)
        {
            // Updates are dropped while not listening; the ListenForDeviceCenterEvents setter
            // replays them later.
            if (!ListenForDeviceCenterEvents) return;

            UpdateItemListForDevice(device);
            NotifyAllPublicPropertiesChanged();
        }

        private Dictionary<IDevice, IDeviceItem> DeviceItemDictionary
        {
            get { return (_deviceItemDictionary ?? (_deviceItemDictionary = new Dictionary<IDevice, IDeviceItem>())); }
        }

        private void UpdateItemListForDevice(IDevice device)
        {
            lock (_lockObject)
            {
                var deviceItem = GetDeviceItem(device);
                var deviceIsInList = (deviceItem != null);
                // Available devices get an item only if authorised for handheld measurement; an
                // unauthorised device returns early, with no item and no mode push. Unavailable
                // devices that have an item lose it.
                if (device.IsAvailableToApplication)
                {
                    if (!IsDeviceAuthorized(device, DeviceActions.HandheldMeasurement))
                    {
                        return;
                    }

                    if (!deviceIsInList)
                    {
                        // A device palette with the same name is reused, for example when a device
                        // comes back on another port; otherwise one is created, and made read-only
                        // when the brand cannot clear measurements.
                        var devicePaletteName = _deviceItemCommandHandlerLogic.GetDeviceItemName(device);
                        var palette = _paletteStateTracker.DevicePalettes.FirstOrDefault(each => each.Name == devicePaletteName);

                        if (palette == null)
                        {
                            palette = _paletteCommandHandlerLogic.CreatePalette(devicePaletteName, PaletteTypes.Device);
                            if (!device.Branding.SupportsClearingMeasurements)
                            {
                                palette.AreAllColorsReadOnly = true;
                            }
                        }
                        else
                        {
                            // do not duplicate event handling when device is moved to a new port (causes issue on save)
                            palette.PropertyChanged -= OnDevicePalettePropertyChanged;
                        }
                        palette.PropertyChanged += OnDevicePalettePropertyChanged;
                        palette.Description = device.Branding.DevicePaletteDescription;

                        // Recording the new item in the dictionary lets GetDeviceItem find it for
                        // later events from this device.
                        deviceItem = _deviceItemCommandHandlerLogic.CreateDeviceItemInContainer(_itemStateTracker.DevicePalettesRootItem, palette, device);
                        DeviceItemDictionary.Add(device, deviceItem);
                    }

                    // Applies stored modes to every device without the availability check.
                    SetDeviceModeFromFocus(_focusManager.IsFocused, false);
                }
                else if (deviceIsInList)
                {
                    // Detached first so the palette no longer raises ReadyToMeasureStatus changes
                    // once its device is gone.
                    deviceItem.Palette.PropertyChanged -= OnDevicePalettePropertyChanged;

                    // Removal is forced when the brand cannot clear measurements; otherwise
                    // RemoveItemFromContainer decides what to do with the item.
                    var forceRemove = !device.Branding.SupportsClearingMeasurements; // remove device item when not supported
                    _itemCommandHandlerLogic.RemoveItemFromContainer(_itemStateTracker.DevicePalettesRootItem, deviceItem, forceRemove);

                    DeviceItemDictionary.Remove(device);
                }
            }
        }

        /// <summary>
        /// If the device's item is not selected, the user is asked; a yes only selects the item,
        /// and no calibration is sent in this call. A calibrate command is sent only when the item
        /// is already selected.
        /// </summary>
        private void OnCalibrationNeeded(IDevice device)
        {
            if (!ListenForDeviceCenterEvents) return;

            var deviceItem = GetDeviceItem(device);
            if (deviceItem == null) return;
            if (!deviceItem.IsSelected)
            {
                var response = _dialogShower.ShowYesNoDialog(Resources.DeviceStateTracker_Uncalibrated_Device_Detected,
                    Resources.DeviceStateTracker_Uncalibrated_Device_Detected_Prompt, MessageBoxImage.Asterisk);

                if (response == true)
                {
                    deviceItem.IsSelected = true;
                }
                return;
            }

            device.SendCalibrateCommand();
        }

        /// <summary>
        /// Measurements from devices without an item are ignored; the destination comes from the
        /// measurement target logic and may differ from the device's own palette, and a null target
        /// means nothing is converted.
        /// </summary>
        private void OnMeasuredColorsReceived(IDevice device, IXRMeasurementSetWrapper measurementSet)
        {
            if (!ListenForDeviceCenterEvents) return;

            var deviceItem = GetDeviceItem(device);
            if (deviceItem == null) return;
            _targetPalette = _deviceMeasurementTargetLogic.GetMeasurementTargetPalette(deviceItem.Palette);
            if (_targetPalette != null)
            {
                _lastMeasurementSet = measurementSet;
                _measurementSetConverter.BeginConvert(measurementSet, device, EndConvert);
            }
        }

        /// <summary>
        /// Callback handed to BeginConvert; relies on _lastMeasurementSet and _targetPalette having
        /// been set by OnMeasuredColorsReceived.
        /// </summary>
        private void EndConvert()
        {
            // must dispose of measurement set (parent object holds references)
            ((IDisposable)_lastMeasurementSet).Dispose();
            _lastMeasurementSet = null;

            var colors = _measurementSetConverter.LastConvertedColors;
            // Inserting at the current count appends: a palette with 5 colors receives the new
            // ones from index 5.
            var targetInsertIndex = _targetPalette.Colors.Count; // always add to end
            _paletteCommandHandlerLogic.AddColorsToPalette(_targetPalette, colors, targetInsertIndex);

            // Asks WPF to re-evaluate command CanExecute states, since the palette contents have
            // just changed.
            CommandManager.InvalidateRequerySuggested();
        }

        private void OnDevicePalettePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the read-only flag matters here, because ReadyToMeasureStatus reads whether the
            // palette accepts system-added colors.
            if (e.PropertyName == "AreAllColorsReadOnly")
            {
                NotifyPropertyChanged("ReadyToMeasureStatus");
            }
        }
    }
}
