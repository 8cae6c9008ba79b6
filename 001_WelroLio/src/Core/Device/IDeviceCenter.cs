/*
 * Hub that tracks connected devices, sends commands to them and relays what they report. Device
 * changes, calibration needs and failures, measurement start, non-calibration errors and measured
 * colors arrive as events, each carrying the IDevice involved. SendCommand overloads either block
 * or take a completion delegate whose signature is chosen by a CommandCompletedDelegateTypes
 * value. RunLoop, RunLoopOnce and StopRunLoop drive event processing, and IDisposable covers
 * teardown.
 */
using System;
using System.Collections.Generic;
using XRite.DeviceServices;

namespace WelroLio.Core.Device
{
    public interface IDeviceCenter : IDisposable
    {
        event Action<IDevice, XRDeviceCenterDeviceChangeType> DeviceUpdateReceived;
        event Action<IDevice> CalibrationNeeded;
        event Action<IDevice> CalibrationFailed;
        event Action<IDevice> DeviceDidBeginMeasure;
        /// <summary>
        /// The XRError is nullable, so a handler must cope with being called with no error value.
        /// </summary>
        event Action<IDevice, XRError?> NonCalMeasurementError;
        event Action<IDevice, IXRMeasurementSetWrapper> MeasuredColorsReceived;

        IList<IDevice> Devices { get; }
        bool HasDevices { get; }
        IDevice GetDevice(string deviceName);

        // blocking
        bool SendCommand(IDevice device, IXRDeviceCommandWrapper command, Action endAction);

        // async
        bool SendCommand(IDevice device, IXRDeviceCommandWrapper command, Delegate endAction, CommandCompletedDelegateTypes commandCompletedDelegateType);
        /// <summary>
        /// Same as the previous overload, with an explicit command timeout in milliseconds.
        /// </summary>
        bool SendCommand(IDevice device, IXRDeviceCommandWrapper command, Delegate endAction, CommandCompletedDelegateTypes commandCompletedDelegateType, int commandTimeoutMs);

        bool SendSetAttributeCommand(IDevice device, string attribName, string attribValue, Delegate endAction, CommandCompletedDelegateTypes commandCompletedDelegateType);
        bool SendGetSupportedCommandsCommand(IDevice device, Delegate endAction, CommandCompletedDelegateTypes commandCompletedDelegateType);

        void RunLoop();
        void StopRunLoop();
        void RunLoopOnce();
    }

}
