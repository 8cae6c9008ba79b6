// Stand-in for the device SDK (XRite.DeviceServices): the device centre. On RunLoop/RunLoopOnce it reports the
// simulated device arriving or departing to the observers registered for its name, and delivers the device's answers
// to pending commands through the command response callbacks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace XRite.DeviceServices
{
    internal class XRDeviceCenterWrapper : IXRDeviceCenterWrapper
    {
        private readonly List<DeviceObserver> _deviceObservers = new List<DeviceObserver>();
        private readonly List<ResponseObserver> _responseObservers = new List<ResponseObserver>();
        private readonly ManualResetEvent _stopEvent = new ManualResetEvent(false);

        public string SourceName { get; private set; }

        public void RegisterSource(string appName)
        {
            SourceName = appName;
        }

        public void AddDeviceObserver(GCHandle observer, string deviceName, XRDeviceCenterDeviceCallback callback)
        {
            lock (SimulatedDevice.Lock)
            {
                _deviceObservers.Add(new DeviceObserver { Observer = GCHandle.ToIntPtr(observer), DeviceName = deviceName, Callback = callback });
            }
        }

        public void AddCommandResponseObserver(GCHandle observer, string deviceName, XRDeviceCenterCommandResponseCallback callback, bool backgroundThread)
        {
            lock (SimulatedDevice.Lock)
            {
                _responseObservers.Add(new ResponseObserver { Observer = GCHandle.ToIntPtr(observer), DeviceName = deviceName, Callback = callback, BackgroundThread = backgroundThread });
            }
        }

        public void RemoveDeviceObserver(GCHandle observer, string deviceName)
        {
            lock (SimulatedDevice.Lock)
            {
                _deviceObservers.RemoveAll(x => x.Observer == GCHandle.ToIntPtr(observer) && x.DeviceName == deviceName);
            }
        }

        public void RemoveCommandResponseObserver(GCHandle observer, string deviceName)
        {
            lock (SimulatedDevice.Lock)
            {
                _responseObservers.RemoveAll(x => x.Observer == GCHandle.ToIntPtr(observer) && x.DeviceName == deviceName);
            }
        }

        public void RunLoop()
        {
            _stopEvent.Reset();
            do
            {
                RunLoopOnce();
            }
            while (!_stopEvent.WaitOne(50));
        }

        public void StopRunLoop()
        {
            _stopEvent.Set();
        }

        public void RunLoopOnce()
        {
            var calls = new List<Action>();
            lock (SimulatedDevice.Lock)
            {
                var name = SimulatedDevice.Name;
                foreach (var deviceObserver in _deviceObservers.Where(x => x.DeviceName == name))
                {
                    if (SimulatedDevice.IsConnected != deviceObserver.HasReportedArrival)
                    {
                        deviceObserver.HasReportedArrival = SimulatedDevice.IsConnected;
                        var changeType = SimulatedDevice.IsConnected
                            ? XRDeviceCenterDeviceChangeType.XRDeviceCenterDeviceChangeTypeArrived
                            : XRDeviceCenterDeviceChangeType.XRDeviceCenterDeviceChangeTypeDeparted;
                        var observer = deviceObserver;
                        calls.Add(() => observer.Callback(observer.Observer, SimulatedDevice.Pointer, changeType));
                    }
                }

                if (!SimulatedDevice.IsConnected)
                {
                    SimulatedDevice.PendingCommands.Clear();
                }
                while (SimulatedDevice.AnswersCommands && SimulatedDevice.PendingCommands.Count > 0)
                {
                    var pending = SimulatedDevice.PendingCommands.Dequeue();
                    var responseHandle = GCHandle.Alloc(SimulatedDevice.Answer(pending.Command));
                    var responsePointer = GCHandle.ToIntPtr(responseHandle);
                    if (pending.Callback != null)
                    {
                        calls.Add(() => pending.Callback(pending.UserData, SimulatedDevice.Pointer, responsePointer));
                    }
                    else
                    {
                        // Background observers first, then those on the loop's own thread: here both run on this thread.
                        foreach (var responseObserver in _responseObservers.Where(x => x.DeviceName == name).OrderBy(x => !x.BackgroundThread))
                        {
                            var observer = responseObserver;
                            calls.Add(() => observer.Callback(observer.Observer, responsePointer));
                        }
                    }
                    calls.Add(responseHandle.Free);
                }
            }

            foreach (var call in calls)
            {
                call();
            }
        }

        private class DeviceObserver
        {
            public IntPtr Observer;
            public string DeviceName;
            public XRDeviceCenterDeviceCallback Callback;
            public bool HasReportedArrival;
        }

        private class ResponseObserver
        {
            public IntPtr Observer;
            public string DeviceName;
            public XRDeviceCenterCommandResponseCallback Callback;
            public bool BackgroundThread;
        }
    }
}
