// Stand-in for the device SDK's managed wrappers (XRite.DeviceServices): the wrapper interfaces its callers use.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace XRite.DeviceServices
{
    public interface IXRDeviceCenterWrapper
    {
        void RegisterSource(string appName);
        void AddDeviceObserver(GCHandle observer, string deviceName, XRDeviceCenterDeviceCallback callback);
        void AddCommandResponseObserver(GCHandle observer, string deviceName, XRDeviceCenterCommandResponseCallback callback, bool backgroundThread);
        void RemoveDeviceObserver(GCHandle observer, string deviceName);
        void RemoveCommandResponseObserver(GCHandle observer, string deviceName);
        void RunLoop();
        void StopRunLoop();
        void RunLoopOnce();
    }

    public interface IXRDeviceWrapper
    {
        string Name { get; }
        string DisplayName { get; }
        string ModelNumber { get; }
        string SerialNumber { get; }
        string License { get; }
        string ChipId { get; }
        string FirmwareVersionDescription { get; }
        string BootloaderVersionDescription { get; }
        bool IsAvailable { get; }
        bool IsEnabled { get; }
        bool IsConnected { get; }
        bool IsLocked { get; set; }
        XRCalibrationStatus CalibrationStatus { get; }
        List<string> Modes { get; }
        string CurrentModeName { get; set; }
        string GetAttributeStringValue(string attributeName);
        double? GetAttributeDoubleValue(string attributeName);
        int? GetAttributeIntValue(string attributeName);
        IXRReceiptWrapper SendCalibrateCommand();
        IXRReceiptWrapper SendCommand(IXRDeviceCommandWrapper command);
        IXRReceiptWrapper SendSetAttributeCommand(string attributeName, string attributeValue);
        IXRReceiptWrapper SendGetSupportedCommandsCommand();
        IXRReceiptWrapper SendMeasureCommand();
        void SendCommandWithCallback(IXRDeviceCommandWrapper command, XRDeviceCommandResponseCallback callback, GCHandle userData, double timeoutSec);
    }

    public interface IXRStringWrapper : IDisposable
    {
        string StringValue { get; }
        IntPtr Pointer { get; }
    }

    public interface IXRReceiptWrapper : IDisposable
    {
        IntPtr Pointer { get; }
        IXRStringWrapper Ticket { get; }
    }

    public interface IXRDeviceCommandWrapper
    {
        string Name { get; }
        string DeviceNameOfResponse { get; }
        IXRReceiptWrapper Receipt { get; }
    }

    public interface IXRDeviceCommandResponseWrapper : IDisposable
    {
        IXRDeviceCommandWrapper Command { get; }
        bool IsSuccess { get; }
        XRError ErrorCode { get; }
        string ErrorCodeString { get; }
        IXRDataWrapper Data { get; }
        IXRMeasurementSetWrapper CopyMeasurementSetWrapper();
    }

    public interface IXRDataWrapper
    {
        IXRDictionaryWrapper CopyToDictionary();
    }

    public interface IXRDictionaryWrapper
    {
        int Count { get; }
        IXRStringWrapper GetKey(int index);
        IXRArrayWrapper GetArrayValue(string key);
    }

    public interface IXRArrayWrapper : IDisposable
    {
        int Count { get; }
        string GetStringValue(int index);
    }

    public interface IXRMeasurementSetWrapper : IDisposable
    {
        int NumberOfMeasurements { get; }
        IXRMeasurementWrapper GetMeasurement(int index);
    }

    public interface IXRMeasurementWrapper
    {
        int NumberOfColors { get; }
        IXRMeasurementColorWrapper GetColor(int index);
    }

    public interface IXRMeasurementColorWrapper
    {
        string ColorSpace { get; }
        bool IsM0Measurement { get; }
        bool IsM2Measurement { get; }
        string IlluminantName { get; }
        string Observer { get; }
        double[] NumericValues { get; }
        int[] SpectralRanges { get; }
    }
}
