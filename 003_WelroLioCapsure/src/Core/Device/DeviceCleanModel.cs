/*
 * Finds an available device by serial number, sends it the clean command, and records the outcome
 * in WasDeviceCleanedByLastRequest before queuing the caller's end action. Each request first
 * clears the error collector under the full sync group, so a missing device, a refused send or a
 * failed response each show up as an error in that group. The end action goes through the delegate
 * helper on every path, whether the result is known at once or arrives later in the device's
 * response callback.
 */
using System;
using System.Linq;
using System.Reflection;
using log4net;
using WelroLio.Capsure.Core.Sync;
using WelroLio.Core.Config;
using WelroLio.Core.Device;
using WelroLio.Core.Utility;
using XRite.DeviceServices;

namespace WelroLio.Capsure.Core.Device
{
    /// <summary>
    /// Sends the device (found by its serial number) the command that removes the synced files from it, and tells
    /// whether the device answered with success; a failed or unanswered command is collected as an error.
    /// </summary>
    [InjectedSingleton]
    public class DeviceCleanModel : IDeviceCleanModel
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public const string CleanDeviceCommandName = "CleanDevice";

        private readonly IDeviceCenter _deviceCenter;
        private readonly IDeviceFactory _deviceFactory;
        private readonly ISyncErrorCollector _syncErrorCollector;
        private readonly IDelegateHelper _delegateHelper;

        public DeviceCleanModel(IDeviceCenter deviceCenter, IDeviceFactory deviceFactory, ISyncErrorCollector syncErrorCollector, IDelegateHelper delegateHelper)
        {
            _deviceCenter = deviceCenter;
            _deviceFactory = deviceFactory;
            _syncErrorCollector = syncErrorCollector;
            _delegateHelper = delegateHelper;
        }

        /// <summary>
        /// Reset to null at the start of each request, so a reader sees null while a command is
        /// still pending.
        /// </summary>
        public bool? WasDeviceCleanedByLastRequest { get; private set; }

        public void CleanDevice(string deviceId, Action endAction)
        {
            WasDeviceCleanedByLastRequest = null;
            _syncErrorCollector.ClearAndCollectErrorsFor(SyncErrorGroupTypes.FullSync);
            // The device must match the serial number and also be available to the application; a
            // connected but unavailable device counts as missing.
            var device = _deviceCenter.Devices.FirstOrDefault(each => each.SerialNumber == deviceId && each.IsAvailableToApplication);
            if (device == null)
            {
                _syncErrorCollector.AddDeviceNotAvailableError();
                WasDeviceCleanedByLastRequest = false;
                _delegateHelper.BeginInvoke(endAction);
                return;
            }

            // Used both by the device's response and by the refused-send path below: a null
            // response means no answer at all and gets the unnamed command error, while an
            // unsuccessful one gets the named error with the device's error code.
            Action<IXRDeviceCommandResponseWrapper> responseAction = response =>
            {
                if (response == null)
                {
                    _syncErrorCollector.AddDeviceCommandError();
                }
                else if (!response.IsSuccess)
                {
                    _syncErrorCollector.AddDeviceCommandError(CleanDeviceCommandName, response.ErrorCodeString);
                }
                // True only for a non-null response that reports success.
                WasDeviceCleanedByLastRequest = response != null && response.IsSuccess;
                Log.InfoFormat("Device [{0}] cleaned: {1}", deviceId, WasDeviceCleanedByLastRequest);
                _delegateHelper.BeginInvoke(endAction);
            };
            // If the device center does not accept the command, the callback runs at once with
            // null, so the caller still gets a result and its end action.
            if (!_deviceCenter.SendCommand(device, _deviceFactory.CreateCommandWrapper(CleanDeviceCommandName), responseAction, CommandCompletedDelegateTypes.ActionWithResponse))
            {
                responseAction(null);
            }
        }
    }
}
