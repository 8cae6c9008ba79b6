/*
 * Keeps the application's list of connected devices in step with the native device service, sends
 * commands to those devices and routes each response either to the caller's completion delegate or
 * to the centre's calibration and measurement events. Native callbacks arrive in static methods
 * that carry a GCHandle to this instance, which they turn back into the object before handling the
 * notice. Each command sent with a completion delegate is recorded under its receipt ticket in
 * three places: the delegate holder keeps the delegate and its kind, the device-to-ticket map
 * lists the ticket under its device, and a one-shot timer waits for the timeout. Whichever comes
 * first of the response, the timeout or the device leaving pops the delegate and calls it, so a
 * later event for the same ticket finds nothing to notify.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using XRite.DeviceServices;

namespace WelroLio.Core.Device
{
    [InjectedSingleton]
    public class DeviceCenter : DisposableBase, IDeviceCenter
    {
        /// <summary>
        /// These names are compared with response.Command.Name in the foreground handler to choose
        /// which event a response raises.
        /// </summary>
        public const string MeasureCommandName = "Measure";
        public const string CalibrateCommandName = "Calibrate";
        public const string BeginMeasureCommandName = "BeginMeasure";

		/// <summary>
		/// 40 seconds gives DefaultCommandTimeoutMs = 40 * 1000 = 40000, used by every send path
		/// that takes no explicit timeout; SendCommandWithTimeout passes the seconds value itself
		/// to the native side.
		/// </summary>
		private const int DefaultCommandTimeoutSec = 40;
	    public const int DefaultCommandTimeoutMs = DefaultCommandTimeoutSec*1000;

		private readonly IDeviceFactory _deviceFactory;
        private readonly IDelegateHolder<string, CommandCompletedDelegateTypes> _delegateHolder;
        private readonly ILogger _logger;
	    private readonly IInjectionContainer _injectionContainer;
	    private readonly IDelegateHelper _delegateHelper;
        private readonly IList<string> _supportedDeviceNames;
        private IXRDeviceCenterWrapper _deviceCenterWrapper;

        /// <summary>
        /// Passed to the native side as the observer for every registration; each static callback
        /// turns it back into this instance, so it stays allocated until OnDispose has removed the
        /// observers.
        /// </summary>
        private GCHandle _observerHandle;
        /// <summary>
        /// Holding the callback delegates in fields keeps them reachable for as long as the native
        /// side may call them; a delegate referenced only from native code could be collected.
        /// </summary>
        private XRDeviceCenterDeviceCallback _deviceObserverCallback;
        private XRDeviceCenterCommandResponseCallback _commandResponseBgObserverCallback;
	    private XRDeviceCenterCommandResponseCallback _commandResponseFgObserverCallback;
	    private XRDeviceCommandResponseCallback _commandWithTimeoutCallback;

	    private IList<IDevice> _devices;
	    /// <summary>
	    /// For each device, the tickets whose completion delegates have not yet been called;
	    /// created on first use from the injection container.
	    /// </summary>
	    private IListDictionary<IDevice, string> _deviceToTicketDictionary;

        public event Action<IDevice, XRDeviceCenterDeviceChangeType> DeviceUpdateReceived;
        public event Action<IDevice> CalibrationNeeded;
	    public event Action<IDevice> CalibrationFailed;
	    public event Action<IDevice> DeviceDidBeginMeasure;
	    public event Action<IDevice, XRError?> NonCalMeasurementError;
        public event Action<IDevice, IXRMeasurementSetWrapper> MeasuredColorsReceived;

        /// <summary>
        /// One timer per pending ticket; holding it here keeps the timer referenced until it fires
        /// and OnTimerFired removes it.
        /// </summary>
        private readonly ConcurrentDictionary<string, Timer> _timerDictionary = new ConcurrentDictionary<string, Timer>();

        public DeviceCenter(IAppLevelModel appLevelModel, IDeviceAppLevelModel deviceAppLevelModel, IDeviceFactory deviceFactory, IDelegateHolder<string, CommandCompletedDelegateTypes> delegateHolder, IEnvironmentVarUtility environmentVarUtility, ILogger logger, IInjectionContainer injectionContainer, IDelegateHelper delegateHelper)
        {
            _deviceFactory = deviceFactory;
            _delegateHolder = delegateHolder;
            _logger = logger;
	        _injectionContainer = injectionContainer;
	        _delegateHelper = delegateHelper;

            // Must be set before RegisterDeviceCenterListeners, which registers observers for each
            // of these names.
            _supportedDeviceNames = deviceAppLevelModel.GetSupportedDeviceNames();

	        SyncProcessPathToMachinePath(environmentVarUtility);

            RegisterDeviceCenterListeners(appLevelModel.Title);
            // The SDK reports devices and answers commands only while its run loop turns; it turns on its own thread
            // for the centre's life (the events go out through the delegate helper in any case).
            new Thread(RunLoop) { IsBackground = true, Name = "DeviceCenter run loop" }.Start();
        }

        protected override void OnDispose()
        {
            // The run loop is stopped and the observers are removed before the handle is freed,
            // because every static callback resolves the observer pointer through that handle.
            StopRunLoop();
            UnregisterDeviceCenterListeners();

            if (_observerHandle.IsAllocated)
            {
                _observerHandle.Free();
            }
        }


		private static void SyncProcessPathToMachinePath(IEnvironmentVarUtility environmentVarUtility)
		{
			environmentVarUtility.SyncProcessPathToMachinePath();
        }


        private void RegisterDeviceCenterListeners(string appName)
        {
            // RunLoop uses this wrapper, which is why the constructor starts the run-loop thread
            // only after this method returns.
            _deviceCenterWrapper = _deviceFactory.CreateDeviceCenterWrapper();
            _deviceCenterWrapper.RegisterSource(appName);

            // Allocated before any Add...Observer call, since each call is given this handle.
            _observerHandle = GCHandle.Alloc(this);
            _deviceObserverCallback = OnDeviceUpdate;
            _commandResponseBgObserverCallback = OnCommandResponse;
	        _commandResponseFgObserverCallback = OnCommandResponseInForeground;

            foreach (var deviceName in _supportedDeviceNames)
            {
                _logger.DebugFormat("Registering for device and command response callbacks for device [{0}]", deviceName);

                _deviceCenterWrapper.AddDeviceObserver(_observerHandle, deviceName, _deviceObserverCallback);
                // The background response observer completes ticketed commands through
                // OnCommandResponse; the foreground one below raises the calibration and
                // measurement events.
                _deviceCenterWrapper.AddCommandResponseObserver(_observerHandle, deviceName, _commandResponseBgObserverCallback, backgroundThread:true); // callback on background thread
	            _deviceCenterWrapper.AddCommandResponseObserver(_observerHandle, deviceName, _commandResponseFgObserverCallback, backgroundThread: false); // callback on main thread
            }

	        _commandWithTimeoutCallback = OnCommandWithTimeoutResponse;
        }

        private void UnregisterDeviceCenterListeners()
        {
            foreach (var deviceName in _supportedDeviceNames)
            {
                _logger.DebugFormat("Unregistering from device and command response callbacks for device [{0}]", deviceName);

                _deviceCenterWrapper.RemoveDeviceObserver(_observerHandle, deviceName);
                _deviceCenterWrapper.RemoveCommandResponseObserver(_observerHandle, deviceName);
            }
        }

		/// <summary>
		/// Created empty on first access, so HasDevices is false until an arrival notice adds a
		/// device.
		/// </summary>
		public IList<IDevice> Devices => _devices ?? (_devices = new List<IDevice>());

        public bool HasDevices => Devices.Count > 0;

		public IDevice GetDevice(string deviceName)
        {
            // First device whose name matches exactly; null when none is tracked under that name.
            var device = Devices.FirstOrDefault(x => x.Name == deviceName);
            return device;
        }

        private static DeviceCenter GetDeviceCenter(IntPtr observer)
        {
            // The pointer is the handle allocated in RegisterDeviceCenterListeners, so its Target
            // is this centre.
            var deviceCenter = (DeviceCenter)(GCHandle.FromIntPtr(observer).Target);
            return deviceCenter;
        }

		private static void OnDeviceUpdate(IntPtr observer, IntPtr devicePointer, XRDeviceCenterDeviceChangeType changeType)
        {
            var deviceCenter = GetDeviceCenter(observer);
            deviceCenter.OnDeviceUpdate(devicePointer, changeType);
        }

        private void OnDeviceUpdate(IntPtr devicePointer, XRDeviceCenterDeviceChangeType changeType)
        {
            // The native device's name decides whether it is tracked and which existing entry it
            // matches.
            var deviceWrapper = _deviceFactory.CreateDeviceWrapper(devicePointer, false);
            var deviceName = deviceWrapper.Name;

            IDevice device = null;

            switch (changeType)
            {
                // A supported name that is already listed is removed first, which completes its
                // pending commands with a null response, then replaced by a newly created device
                // object; an unsupported name is logged and never tracked.
                case XRDeviceCenterDeviceChangeType.XRDeviceCenterDeviceChangeTypeArrived:
                    if (_supportedDeviceNames.Contains(deviceName))
                    {
                        _logger.DebugFormat("Processing arrival notification for device [{0}]", deviceName);
                        if (RemoveDevice(deviceName, out device))
                        {
                            _logger.ErrorFormat("Received arrival notification for device [{0}], but it was already in the device list.", deviceName);
                        }
                        device = _deviceFactory.CreateDevice(deviceWrapper);
                        Devices.Add(device);
                        _logger.InfoFormat("App processed arrival notification for device [{0}].", deviceName);
                    }
                    else
                    {
                        _logger.ErrorFormat("Received arrival notification for device [{0}], but it was not in the device list.", deviceName);
                    }
                    break;
                // The removed device, if one was found, is still passed to DeviceUpdateReceived
                // below, with IsAvailableToApplication already false.
                case XRDeviceCenterDeviceChangeType.XRDeviceCenterDeviceChangeTypeDeparted:
                    _logger.DebugFormat("Processing departure notification for device [{0}]", deviceName);
                    RemoveDevice(deviceName, out device);
                    if (device == null)
                    {
                        _logger.ErrorFormat("Received departure notification for device [{0}], but it was not in the device list.", deviceName);
                    }
                    else
                    {
                        _logger.InfoFormat("Stopped tracking device [{0}] after departure notification.", deviceName);
                    }
                    break;
                // Only a tracked device is reported; the break inside the if leaves the switch,
                // and every other case falls through to the error log.
                case XRDeviceCenterDeviceChangeType.XRDeviceCenterDeviceChangeTypeUpdated:
                    if (_supportedDeviceNames.Contains(deviceName))
                    {
                        device = GetDevice(deviceName);

                        if (device != null)
                        {
                            break;
                        }
                    }

                    _logger.ErrorFormat("Received update notification for device [{0}], but it was not in the device list.", deviceName);
                    break;
            }

            // The event goes out only when a device was resolved; for example an arrival of an
            // unsupported name leaves device null and raises nothing.
            if (device != null)
            {
                _delegateHelper.BeginInvoke(DeviceUpdateReceived, device, changeType);
            }
        }

	    /// <summary>
	    /// Marks the device unavailable and flushes its pending completions before dropping it from
	    /// the list, so callers waiting on its tickets are called back at once with a null response
	    /// instead of waiting for their timers.
	    /// </summary>
	    private bool RemoveDevice(string deviceName, out IDevice device)
        {
            device = GetDevice(deviceName);
            if (device != null)
            {
                device.IsAvailableToApplication = false;
                NotifyAllCommandCompletionForDevice(device);
                Devices.Remove(device);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps a response to a tracked device through the device name on its command; null means
        /// the response is ignored by both handlers.
        /// </summary>
        private IDevice GetDeviceFromResponse(IXRDeviceCommandResponseWrapper response)
        {
            var command = response.Command;
            if (command.DeviceNameOfResponse == null)
            {
                _logger.ErrorFormat("Unable to process response to command [{0}] because of a null device name", command.Name);
                return null;
            }

            var device = GetDevice(command.DeviceNameOfResponse);
            if (device == null)
            {
                _logger.DebugFormat("Command [{0}] ignored from unhandled device [{1}]", command.Name, command.DeviceNameOfResponse);
                return null;
            }
            return device;
        }

        private static void OnCommandResponse(IntPtr observer, IntPtr responsePointer)
        {
            var deviceCenter = GetDeviceCenter(observer);
            deviceCenter.OnCommandResponse(responsePointer);
        }

        /// <summary>
        /// The response wrapper is disposed when the using block ends, after any ActionWithResponse
        /// callback has been handed it.
        /// </summary>
        private void OnCommandResponse(IntPtr responsePointer)
        {
            using (var response = _deviceFactory.CreateResponseWrapper(responsePointer, false))
            {
                var device = GetDeviceFromResponse(response);
                if (device == null)
                {
                    return;
                }

                var command = response.Command;
                if (!NotifyCommandCompletion(device, command, response))
                {
                    _logger.DebugFormat("No notification was registered for command [{0}] from device [{1}].", command.Name, device.Name);
                }
            }
        }

        /// <summary>
        /// Returns true whenever the ticket was in the delegate holder, even when the delegate was
        /// dropped uncalled; false only when the holder has no entry, for example because the
        /// timeout already fired or no end action was given, which the caller logs.
        /// </summary>
        private bool NotifyCommandCompletion(IDevice device, IXRDeviceCommandWrapper command, IXRDeviceCommandResponseWrapper response)
        {
            CommandCompletedDelegateTypes completedDelegateType;
            var ticketValue = command.Receipt.Ticket.StringValue;
            if (_delegateHolder.TryGetUserObject(ticketValue, out completedDelegateType))
            {
                if (!RemoveDeviceToTicketValue(command, ticketValue, device, response))
                {
                    return true;
                }

                if (response.IsSuccess)
                {
                    _logger.DebugFormat("Notifying listener of completion of command [{0}] with success (via ticket {1})", command.Name, ticketValue);
                }
                else
                {
                    _logger.DebugFormat("Notifying listener of completion of command [{0}] with error code [{1}] (via ticket {2})", command.Name, response.ErrorCodeString, ticketValue);
                }

                NotifyCommandCompletion(response, ticketValue, completedDelegateType);
                return true;
            }
            return false;
        }

	    /// <summary>
	    /// A ticket held by the delegate holder but no longer listed under this device has its
	    /// delegate discarded without calling it, so the listener is not notified through this
	    /// response.
	    /// </summary>
	    private bool RemoveDeviceToTicketValue(IXRDeviceCommandWrapper command, string ticketValue, IDevice device, IXRDeviceCommandResponseWrapper response)
        {
            if (!DeviceToTicketDictionary.TryRemoveValue(device, ticketValue))
            {
                if (response.IsSuccess)
                {
                    _logger.ErrorFormat("Cannot notify listener of completion of command [{0}] with success (via ticket {1}). Perhaps device [{2}] has previously departed.", command.Name, ticketValue, device.Name);
                }
                else
                {
                    _logger.ErrorFormat("Cannot notify listener of completion of command [{0}] with error code [{1}] (via ticket {2}). Perhaps device [{3}] has previously departed.", command.Name, response.ErrorCodeString, ticketValue, device.Name);
                }
                _delegateHolder.RemoveDelegate(ticketValue);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Action callbacks are queued with BeginInvoke; ActionWithResponse callbacks go through
        /// Invoke with the response, which is null on a timeout or departure. Any other kind
        /// throws, but ProcessCommandReceipt registers nothing when the end action is null, so the
        /// NotSet attribute command from HandleMeasurement never reaches here.
        /// </summary>
        private void NotifyCommandCompletion(IXRDeviceCommandResponseWrapper response, string ticketValue, CommandCompletedDelegateTypes completedDelegateType)
        {
            switch (completedDelegateType)
            {
                case CommandCompletedDelegateTypes.Action:
                    var action = _delegateHolder.PopDelegate<Action>(ticketValue);
                    _delegateHelper.BeginInvoke(action);
                    break;
                case CommandCompletedDelegateTypes.ActionWithResponse:
                    var actionWithResponse = _delegateHolder.PopDelegate<Action<IXRDeviceCommandResponseWrapper>>(ticketValue);
                    _delegateHelper.Invoke(actionWithResponse, response);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The device's whole ticket list is removed in one step and each ticket is then completed
        /// with a null response, so a timer that fires later finds no delegate and does nothing.
        /// </summary>
        private void NotifyAllCommandCompletionForDevice(IDevice device)
        {
            List<string> ticketValues;
            if (!DeviceToTicketDictionary.TryRemove(device, out ticketValues)) return;

            foreach (var ticketValue in ticketValues)
            {
                var completedDelegateType = _delegateHolder.GetUserObject(ticketValue);
                NotifyCommandCompletion(null, ticketValue, completedDelegateType);
            }
        }

        private static void OnCommandResponseInForeground(IntPtr observer, IntPtr responsePointer)
        {
            var deviceCenter = GetDeviceCenter(observer);
			deviceCenter.OnCommandResponseInForeground(responsePointer);
        }

	    /// <summary>
	    /// Runs on the foreground observer and raises events by command name rather than through
	    /// tickets.
	    /// </summary>
	    private void OnCommandResponseInForeground(IntPtr responsePointer)
        {
			using (var response = _deviceFactory.CreateResponseWrapper(responsePointer, false))
            {
                var device = GetDeviceFromResponse(response);
                if (device == null)
                {
                    return;
                }

                // A failed Calibrate raises CalibrationFailed and stops; other failures continue,
                // so a failed Measure reaches HandleMeasurement's error branch.
                if (!response.IsSuccess)
                {
                    _logger.ErrorFormat("Command [{0}] finished with error code [{1}]", response.Command.Name, response.ErrorCodeString);

                    if (response.Command.Name == CalibrateCommandName)
                    {
                        _delegateHelper.BeginInvoke(CalibrationFailed, device);
                        return;
                    }
                }

                if (response.Command.Name == MeasureCommandName)
                {
                    HandleMeasurement(response, device);
                }

				// Raised whatever IsSuccess is, since only a failed Calibrate returns early above.
				if (response.Command.Name == BeginMeasureCommandName)
				{
					_delegateHelper.BeginInvoke(DeviceDidBeginMeasure, device);
				}
			}
        }

        /// <summary>
        /// Example: a Measure failing with XRErrorMissingAffordanceHardwareButton sends a
        /// fire-and-forget attribute command, skips the non-calibration branch because both that
        /// code and XRErrorCalibrationNeeded are excluded, and raises CalibrationNeeded; any other
        /// error code raises NonCalMeasurementError with the code instead.
        /// </summary>
        private void HandleMeasurement(IXRDeviceCommandResponseWrapper response, IDevice device)
        {
            if (!response.IsSuccess)
            {
                if (response.ErrorCode == XRError.XRErrorMissingAffordanceHardwareButton)
                {
                    // If measure fails due to missing HW button, enable auto calibration
                    SendSetAttributeCommand(device, "AutoCalibratesOnButtonPress", "true", null, CommandCompletedDelegateTypes.NotSet);
                }

                if (response.ErrorCode != XRError.XRErrorCalibrationNeeded && response.ErrorCode != XRError.XRErrorMissingAffordanceHardwareButton)
                {
                    _delegateHelper.BeginInvoke(NonCalMeasurementError, device, response.ErrorCode);
                    return;
                }

                _delegateHelper.BeginInvoke(CalibrationNeeded, device);

                return;
            }

            HandleGetMeasurements(response, device);
        }

	    private void HandleGetMeasurements(IXRDeviceCommandResponseWrapper response, IDevice device)
        {
            // Listeners receive the set returned by CopyMeasurementSetWrapper, not the response; a
            // null set raises no event.
            var measurementSetWrapper = response.CopyMeasurementSetWrapper();
            if (measurementSetWrapper == null)
            {
                _logger.Error("Not firing the notification for get measurements because a null measurement set was returned.");
                return;
            }

            _delegateHelper.BeginInvoke(MeasuredColorsReceived, device, measurementSetWrapper);
        }

        /// <summary>
        /// Uses the Action completion kind and the default 40000 ms timeout.
        /// </summary>
        public bool SendCommand(IDevice device, IXRDeviceCommandWrapper command, Action endAction)
        {
            return SendCommand(device, command, endAction, CommandCompletedDelegateTypes.Action);
        }

        public bool SendCommand(IDevice device, IXRDeviceCommandWrapper command, Delegate endAction, CommandCompletedDelegateTypes commandCompletedDelegateType)
        {
            return SendCommand(device, command, endAction, commandCompletedDelegateType, DefaultCommandTimeoutMs);
        }

        /// <summary>
        /// Every send path ends in ProcessCommandReceipt, which takes the receipt from the block it
        /// is given and registers the ticket.
        /// </summary>
        public bool SendCommand(IDevice device, IXRDeviceCommandWrapper command, Delegate endAction, CommandCompletedDelegateTypes commandCompletedDelegateType, int commandTimeoutMs)
        {
            return ProcessCommandReceipt(
                device,
                endAction,
                commandCompletedDelegateType,
                () => device.SendCommand(command),
                $"[{command.Name}]",
                commandTimeoutMs);
        }

        /// <summary>
        /// Passing a null endAction sends the attribute command without registering a ticket or
        /// starting a timer.
        /// </summary>
        public bool SendSetAttributeCommand(IDevice device, string attribName, string attribValue, Delegate endAction, CommandCompletedDelegateTypes commandCompletedDelegateType)
        {
            return ProcessCommandReceipt(
                device,
                endAction,
                commandCompletedDelegateType,
                () => device.SendSetAttributeCommand(attribName, attribValue),
                $"to set attribute [{attribName}] to [{attribValue}]",
                DefaultCommandTimeoutMs);
        }

        public bool SendGetSupportedCommandsCommand(IDevice device, Delegate endAction, CommandCompletedDelegateTypes commandCompletedDelegateType)
        {
            return ProcessCommandReceipt(
                device,
                endAction,
                commandCompletedDelegateType,
                device.SendGetSupportedCommandsCommand,
                "to get supported commands",
                DefaultCommandTimeoutMs);
        }

        private IListDictionary<IDevice, string> DeviceToTicketDictionary
        {
            get { return _deviceToTicketDictionary ?? (_deviceToTicketDictionary = _injectionContainer.GetInstance<IListDictionary<IDevice, string>>()); }
        }

        

        /// <summary>
        /// The receipt is disposed when the method returns; only its ticket string is kept. A zero
        /// receipt pointer or a null ticket returns false with nothing registered, and a null
        /// endAction returns true after sending without tracking it.
        /// </summary>
        private bool ProcessCommandReceipt(IDevice device, Delegate endAction, CommandCompletedDelegateTypes commandCompletedDelegateType, Func<IXRReceiptWrapper> receiptGeneratingBlock, string debugMessage, int commandTimeoutMs)
        {
            using (var commandReceipt = receiptGeneratingBlock())
            {
                if (commandReceipt.Pointer == IntPtr.Zero)
                {
                    _logger.ErrorFormat("Received a null receipt for command {0}", debugMessage);
                    return false;
                }

                var ticketValue = commandReceipt.Ticket.StringValue;
                if (ticketValue == null)
                {
                    _logger.ErrorFormat("Received a null ticket value for command {0} (ticket pointer: {1})", debugMessage, commandReceipt.Ticket.Pointer);
                    return false;
                }

                if (endAction == null)
                {

                    _logger.DebugFormat("Sent command {0} (ticket {1})", debugMessage, ticketValue);
                    return true;
                }

                _logger.DebugFormat("Sent command {0}, will wait {1}ms for response (ticket {2})", debugMessage, commandTimeoutMs, ticketValue);

                // The ticket is listed under its device before the delegate is pushed, so the map
                // and the holder hold matching entries once this method returns.
                DeviceToTicketDictionary.AddValue(device, ticketValue);
                _delegateHolder.PushDelegate(ticketValue, endAction, commandCompletedDelegateType);

                // Period Infinite makes the timer fire once, after commandTimeoutMs; with the
                // default that is 40000 ms after sending.
                _timerDictionary.TryAdd(ticketValue, new Timer(OnTimerFired, new TimerUserObject(ticketValue, device, commandTimeoutMs), commandTimeoutMs, Timeout.Infinite));
                return true;
            }
        }

        /// <summary>
        /// If a response or departure already popped the delegate, TryGetUserObject fails and a
        /// timeout only removes its timer entry.
        /// </summary>
        private void OnTimerFired(object state)
        {
            var timerUserObject = (TimerUserObject)state;
            var ticketValue = timerUserObject.TicketValue;

            Timer _;
            _timerDictionary.TryRemove(ticketValue, out _);

            CommandCompletedDelegateTypes completedDelegateType;
            if (_delegateHolder.TryGetUserObject(ticketValue, out completedDelegateType))
            {
                var device = timerUserObject.Device;
                _logger.ErrorFormat("Command to device [{0}] for ticket {1} timed out after {2}ms.", device.Name, ticketValue, timerUserObject.CommandTimeoutMs);
                DeviceToTicketDictionary.RemoveValue(device, ticketValue);
                NotifyCommandCompletion(null, ticketValue, completedDelegateType);
            }
        }

        /// <summary>
        /// Boxed as the timer state; carries the device and timeout so the timeout path can clear
        /// the device's ticket entry and log the wait.
        /// </summary>
        private struct TimerUserObject
        {
            public readonly string TicketValue;
            public readonly IDevice Device;
            public readonly int CommandTimeoutMs;

            public TimerUserObject(string ticketValue, IDevice device, int commandTimeoutMs)
            {
                TicketValue = ticketValue;
                Device = device;
                CommandTimeoutMs = commandTimeoutMs;
            }
        }

        /// <summary>
        /// Does not use tickets or a managed timer: the delegate and its kind travel to the native
        /// side inside a GCHandle as user data, along with a timeout of 40 given in seconds.
        /// </summary>
        private void SendCommandWithTimeout(IDevice device, IXRDeviceCommandWrapper command, Delegate endAction, CommandCompletedDelegateTypes commandCompletedDelegateType)
        {
            var wrapper = new DelegateHolderItem<CommandCompletedDelegateTypes>(endAction, commandCompletedDelegateType);
            var observer = GCHandle.Alloc(wrapper);

            const double commandTimeout = DefaultCommandTimeoutSec;
            device.SendCommandWithCallback(command, _commandWithTimeoutCallback, observer, commandTimeout);
        }

        /// <summary>
        /// The handle's target is the item built in SendCommandWithTimeout; its kind chooses the
        /// same dispatch as ticketed completions, and for ActionWithResponse the response wrapper
        /// is created here and disposed after the callback is invoked.
        /// </summary>
        private void OnCommandWithTimeoutResponse(GCHandle userdataWrapper, IntPtr devicePointer, IntPtr responsePointer)
        {
            var observerDto = (DelegateHolderItem<CommandCompletedDelegateTypes>)userdataWrapper.Target;

            switch (observerDto.UserObject)
            {
                case CommandCompletedDelegateTypes.Action:
                    var action = (Action)observerDto.Action;
                    _delegateHelper.BeginInvoke(action);
                    break;
                case CommandCompletedDelegateTypes.ActionWithResponse:
                    var actionWithResponse = (Action<IXRDeviceCommandResponseWrapper>)observerDto.Action;
                    using (var response = _deviceFactory.CreateResponseWrapper(responsePointer, false))
                    {
                        _delegateHelper.Invoke(actionWithResponse, response);
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        
        /// <summary>
        /// Entry point of the thread started in the constructor; OnDispose calls StopRunLoop before
        /// removing the observers.
        /// </summary>
        public void RunLoop()
        {
            _deviceCenterWrapper.RunLoop();
        }

        public void StopRunLoop()
        {
            _deviceCenterWrapper.StopRunLoop();
        }

        /// <summary>
        /// Single-pass form of the wrapper's run loop.
        /// </summary>
        public void RunLoopOnce()
        {
            _deviceCenterWrapper.RunLoopOnce();
        }
    }
}
