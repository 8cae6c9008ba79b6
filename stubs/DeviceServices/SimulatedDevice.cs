// Stand-in for the device SDK (XRite.DeviceServices): one simulated connected device. A test or a run sets its state
// through the static members below (connected or not, answering or not, calibration, attributes, the colour values
// it returns when measuring); the device centre wrapper reports it and its answers on RunLoop/RunLoopOnce.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

namespace XRite.DeviceServices
{
    public static class SimulatedDevice
    {
        public const string DefaultName = "Capsure";
        public const string DefaultSerialNumber = "SIM-0001";
        public const string MeasureCommandName = "Measure";
        public const string CalibrateCommandName = "Calibrate";
        public const string BeginMeasureCommandName = "BeginMeasure";
        public const string SetAttributeCommandName = "SetAttribute";
        public const string GetSupportedCommandsCommandName = "GetSupportedCommands";
        public const string CleanDeviceCommandName = "CleanDevice";

        internal static readonly object Lock = new object();
        internal static readonly XRDeviceWrapper Wrapper = new XRDeviceWrapper();
        internal static readonly IntPtr Pointer = GCHandle.ToIntPtr(GCHandle.Alloc(Wrapper));
        internal static readonly Queue<PendingCommand> PendingCommands = new Queue<PendingCommand>();
        private static int _ticketCounter;

        static SimulatedDevice()
        {
            Reset();
        }

        public static string Name { get; set; }
        public static string ModelNumber { get; set; }
        public static string SerialNumber { get; set; }
        public static bool IsConnected { get; set; }
        /// <summary>False: commands are accepted (a receipt is given) but never answered.</summary>
        public static bool AnswersCommands { get; set; }
        public static XRCalibrationStatus CalibrationStatus { get; set; }
        public static List<string> Modes { get; set; }
        internal static string CurrentModeName { get; set; }
        internal static bool IsLocked { get; set; }
        internal static Dictionary<string, string> Attributes { get; private set; }
        private static XRMeasurementColor[] Measurement { get; set; }

        /// <summary>Back to one connected, answering, uncalibrated reflective device (serial SIM-0001) with no measurement.</summary>
        public static void Reset()
        {
            lock (Lock)
            {
                Name = DefaultName;
                ModelNumber = null;
                SerialNumber = DefaultSerialNumber;
                IsConnected = true;
                AnswersCommands = true;
                CalibrationStatus = XRCalibrationStatus.NotCalibrated;
                Modes = new List<string> { "SingleReflectance" };
                CurrentModeName = "SingleReflectance";
                IsLocked = false;
                Attributes = new Dictionary<string, string>();
                Measurement = null;
                PendingCommands.Clear();
            }
        }

        /// <summary>The colours (e.g. Lab and Spectral) of the one measurement the device returns from now on.</summary>
        public static void SetMeasurement(params XRMeasurementColor[] colors)
        {
            lock (Lock)
            {
                Measurement = colors;
            }
        }

        public static void SetAttribute(string attributeName, string attributeValue)
        {
            lock (Lock)
            {
                Attributes[attributeName] = attributeValue;
            }
        }

        internal static IXRReceiptWrapper Send(XRDeviceCommandWrapper command, XRDeviceCommandResponseCallback callback, GCHandle userData)
        {
            lock (Lock)
            {
                if (!IsConnected)
                {
                    return new XRReceiptWrapper(null);
                }
                var receipt = new XRReceiptWrapper("ticket-" + (++_ticketCounter).ToString(CultureInfo.InvariantCulture));
                command.DeviceNameOfResponse = Name;
                command.Receipt = receipt;
                PendingCommands.Enqueue(new PendingCommand(command, callback, userData));
                return receipt;
            }
        }

        /// <summary>Carries out a command on the device and builds its answer (called under Lock).</summary>
        internal static XRDeviceCommandResponseWrapper Answer(XRDeviceCommandWrapper command)
        {
            switch (command.Name)
            {
                case MeasureCommandName:
                    if (CalibrationStatus != XRCalibrationStatus.Calibrated)
                    {
                        return new XRDeviceCommandResponseWrapper(command, XRError.XRErrorCalibrationNeeded, null, null);
                    }
                    var measurements = new List<XRMeasurementWrapper>();
                    if (Measurement != null)
                    {
                        measurements.Add(new XRMeasurementWrapper(Measurement));
                    }
                    return new XRDeviceCommandResponseWrapper(command, XRError.XRErrorNone, new XRMeasurementSetWrapper(measurements), null);
                case CalibrateCommandName:
                    CalibrationStatus = XRCalibrationStatus.Calibrated;
                    return new XRDeviceCommandResponseWrapper(command, XRError.XRErrorNone, null, null);
                case BeginMeasureCommandName:
                    return new XRDeviceCommandResponseWrapper(command, XRError.XRErrorNone, null, null);
                case SetAttributeCommandName:
                    Attributes[command.AttributeName] = command.AttributeValue;
                    return new XRDeviceCommandResponseWrapper(command, XRError.XRErrorNone, null, null);
                case CleanDeviceCommandName:
                    // Removes the synced files from the device; the simulated device is given none, so none is left.
                    return new XRDeviceCommandResponseWrapper(command, XRError.XRErrorNone, null, null);
                case GetSupportedCommandsCommandName:
                    var dictionary = new XRDictionaryWrapper();
                    dictionary.Add(MeasureCommandName);
                    dictionary.Add(CalibrateCommandName);
                    dictionary.Add(BeginMeasureCommandName);
                    dictionary.Add(SetAttributeCommandName, "name", "value");
                    dictionary.Add(GetSupportedCommandsCommandName);
                    dictionary.Add(CleanDeviceCommandName);
                    return new XRDeviceCommandResponseWrapper(command, XRError.XRErrorNone, null, new XRDataWrapper(dictionary));
                default:
                    return new XRDeviceCommandResponseWrapper(command, XRError.XRErrorCommandNotSupported, null, null);
            }
        }

        internal class PendingCommand
        {
            public PendingCommand(XRDeviceCommandWrapper command, XRDeviceCommandResponseCallback callback, GCHandle userData)
            {
                Command = command;
                Callback = callback;
                UserData = userData;
            }

            public XRDeviceCommandWrapper Command { get; }
            public XRDeviceCommandResponseCallback Callback { get; }
            public GCHandle UserData { get; }
        }
    }

    /// <summary>The wrapper the SDK gives for the simulated device.</summary>
    internal class XRDeviceWrapper : IXRDeviceWrapper
    {
        public string Name => SimulatedDevice.Name;
        public string DisplayName => SimulatedDevice.Name;
        public string ModelNumber => SimulatedDevice.ModelNumber;
        public string SerialNumber => SimulatedDevice.SerialNumber;
        /// <summary>The simulated device carries no licence.</summary>
        public string License => null;
        public string ChipId => null;
        public string FirmwareVersionDescription => null;
        public string BootloaderVersionDescription => null;
        public bool IsAvailable => true;
        public bool IsEnabled => true;
        public bool IsConnected => SimulatedDevice.IsConnected;

        public bool IsLocked
        {
            get { return SimulatedDevice.IsLocked; }
            set { SimulatedDevice.IsLocked = value; }
        }

        public XRCalibrationStatus CalibrationStatus => SimulatedDevice.CalibrationStatus;
        public List<string> Modes => new List<string>(SimulatedDevice.Modes);

        public string CurrentModeName
        {
            get { return SimulatedDevice.CurrentModeName; }
            set
            {
                if (SimulatedDevice.Modes.Contains(value))
                {
                    SimulatedDevice.CurrentModeName = value;
                }
            }
        }

        public string GetAttributeStringValue(string attributeName)
        {
            lock (SimulatedDevice.Lock)
            {
                string value;
                return SimulatedDevice.Attributes.TryGetValue(attributeName, out value) ? value : null;
            }
        }

        public double? GetAttributeDoubleValue(string attributeName)
        {
            double value;
            return double.TryParse(GetAttributeStringValue(attributeName), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : (double?)null;
        }

        public int? GetAttributeIntValue(string attributeName)
        {
            int value;
            return int.TryParse(GetAttributeStringValue(attributeName), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : (int?)null;
        }

        public IXRReceiptWrapper SendCalibrateCommand()
        {
            return SendCommand(new XRDeviceCommandWrapper(SimulatedDevice.CalibrateCommandName));
        }

        public IXRReceiptWrapper SendCommand(IXRDeviceCommandWrapper command)
        {
            return SimulatedDevice.Send((XRDeviceCommandWrapper)command, null, default(GCHandle));
        }

        public IXRReceiptWrapper SendSetAttributeCommand(string attributeName, string attributeValue)
        {
            return SendCommand(new XRDeviceCommandWrapper(SimulatedDevice.SetAttributeCommandName) { AttributeName = attributeName, AttributeValue = attributeValue });
        }

        public IXRReceiptWrapper SendGetSupportedCommandsCommand()
        {
            return SendCommand(new XRDeviceCommandWrapper(SimulatedDevice.GetSupportedCommandsCommandName));
        }

        public IXRReceiptWrapper SendMeasureCommand()
        {
            return SendCommand(new XRDeviceCommandWrapper(SimulatedDevice.MeasureCommandName));
        }

        public void SendCommandWithCallback(IXRDeviceCommandWrapper command, XRDeviceCommandResponseCallback callback, GCHandle userData, double timeoutSec)
        {
            SimulatedDevice.Send((XRDeviceCommandWrapper)command, callback, userData);
        }
    }
}
