// Stand-in for the device SDK's managed wrappers (XRite.DeviceServices): the factory. The SDK hands out native
// pointers to devices and responses; here they are GCHandle pointers to the simulated objects.
using System;
using System.Runtime.InteropServices;

namespace XRite.DeviceServices
{
    public class DeviceServicesFactory
    {
        public IXRDeviceCenterWrapper CreateDeviceCenterWrapper()
        {
            return new XRDeviceCenterWrapper();
        }

        public IXRDeviceWrapper CreateDeviceWrapper(IntPtr pointer, bool releasePointerOnDispose)
        {
            return (IXRDeviceWrapper)GCHandle.FromIntPtr(pointer).Target;
        }

        public IXRDeviceCommandResponseWrapper CreateResponseWrapper(IntPtr pointer, bool releasePointerOnDispose)
        {
            return (IXRDeviceCommandResponseWrapper)GCHandle.FromIntPtr(pointer).Target;
        }

        public IXRDeviceCommandWrapper CreateCommandWrapper(string commandName)
        {
            return new XRDeviceCommandWrapper(commandName);
        }
    }

    public class XRDataWrapper : IXRDataWrapper
    {
        private readonly byte[] _data;
        private readonly XRDictionaryWrapper _dictionary;

        public XRDataWrapper(string filePath) : this(System.IO.File.ReadAllBytes(filePath))
        {
        }

        public XRDataWrapper(byte[] data)
        {
            _data = data;
        }

        internal XRDataWrapper(XRDictionaryWrapper dictionary)
        {
            _dictionary = dictionary;
        }

        public IXRDictionaryWrapper CopyToDictionary()
        {
            if (_dictionary == null)
            {
                throw new InvalidOperationException("The data holds " + _data.Length + " bytes, not a dictionary.");
            }
            return _dictionary;
        }
    }

    internal class XRStringWrapper : IXRStringWrapper
    {
        public XRStringWrapper(string value)
        {
            StringValue = value;
        }

        public string StringValue { get; }

        public IntPtr Pointer => StringValue == null ? IntPtr.Zero : new IntPtr(StringValue.GetHashCode() | 1);

        public void Dispose()
        {
        }
    }

    internal class XRReceiptWrapper : IXRReceiptWrapper
    {
        public XRReceiptWrapper(string ticket)
        {
            Ticket = new XRStringWrapper(ticket);
        }

        public IntPtr Pointer => Ticket.Pointer;

        public IXRStringWrapper Ticket { get; }

        public void Dispose()
        {
        }
    }

    internal class XRDeviceCommandWrapper : IXRDeviceCommandWrapper
    {
        public XRDeviceCommandWrapper(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string DeviceNameOfResponse { get; internal set; }

        public IXRReceiptWrapper Receipt { get; internal set; }

        internal string AttributeName { get; set; }

        internal string AttributeValue { get; set; }
    }

    internal class XRDeviceCommandResponseWrapper : IXRDeviceCommandResponseWrapper
    {
        private readonly XRMeasurementSetWrapper _measurementSet;

        public XRDeviceCommandResponseWrapper(IXRDeviceCommandWrapper command, XRError errorCode, XRMeasurementSetWrapper measurementSet, IXRDataWrapper data)
        {
            Command = command;
            ErrorCode = errorCode;
            _measurementSet = measurementSet;
            Data = data;
        }

        public IXRDeviceCommandWrapper Command { get; }

        public bool IsSuccess => ErrorCode == XRError.XRErrorNone;

        public XRError ErrorCode { get; }

        public string ErrorCodeString => ErrorCode.ToString();

        public IXRDataWrapper Data { get; }

        public IXRMeasurementSetWrapper CopyMeasurementSetWrapper()
        {
            return _measurementSet;
        }

        public void Dispose()
        {
        }
    }

    internal class XRDictionaryWrapper : IXRDictionaryWrapper
    {
        private readonly System.Collections.Generic.List<string> _keys = new System.Collections.Generic.List<string>();
        private readonly System.Collections.Generic.Dictionary<string, string[]> _values = new System.Collections.Generic.Dictionary<string, string[]>();

        internal void Add(string key, params string[] values)
        {
            _keys.Add(key);
            _values.Add(key, values);
        }

        public int Count => _keys.Count;

        public IXRStringWrapper GetKey(int index)
        {
            return new XRStringWrapper(_keys[index]);
        }

        public IXRArrayWrapper GetArrayValue(string key)
        {
            return new XRArrayWrapper(_values[key]);
        }
    }

    internal class XRArrayWrapper : IXRArrayWrapper
    {
        private readonly string[] _values;

        public XRArrayWrapper(string[] values)
        {
            _values = values;
        }

        public int Count => _values.Length;

        public string GetStringValue(int index)
        {
            return _values[index];
        }

        public void Dispose()
        {
        }
    }
}
