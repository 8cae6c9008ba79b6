/*
 * Defines the "SimulatedDevice" collection with parallelization switched off, so every test class
 * that shares the static simulated device, or swaps the holder's container, runs alone. The tests
 * here check three things: that the device plug-in processor takes DeviceCapsurePlugin.dll only
 * for the Capsure device, that a calibrate command makes a device ready to measure, and that
 * emissive mode stops reflective measuring. ArrivedDeviceWrapper runs one SDK loop pass to catch
 * the arrival of the device under its current simulated name. Its wrapper is then given to the
 * processor or to a Device. The simulated device is reset before and after each test.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using WelroLio.Core.Config;
using WelroLio.Core.Device;
using WelroLio.Core.Utility;
using XRite.DeviceServices;
using Xunit;

namespace WelroLio.Tests.Device
{
    /// <summary>
    /// The class only carries the collection attribute; it has no members.
    /// </summary>
    [CollectionDefinition("SimulatedDevice", DisableParallelization = true)]
    public class SimulatedDeviceCollection
    {
    }

    [Collection("SimulatedDevice")]
    public class DevicePluginTests : IDisposable
    {
        public DevicePluginTests()
        {
            SimulatedDevice.Reset();
        }

        public void Dispose()
        {
            SimulatedDevice.Reset();
        }

        /// <summary>
        /// The device wrapper the device centre hands out when the simulated device arrives.
        /// </summary>
        private static IXRDeviceWrapper ArrivedDeviceWrapper()
        {
            var factory = new DeviceServicesFactory();
            var deviceCenter = factory.CreateDeviceCenterWrapper();
            // The allocated handle is only an identity for the observer, and it is freed once the
            // observer is removed.
            var observer = GCHandle.Alloc(new object());
            // If no arrival is reported during the pass, the pointer stays IntPtr.Zero and the
            // wrapper is made from that.
            var devicePointer = IntPtr.Zero;
            // The name is read when this is called, so after SimulatedDevice.Name changes, a new
            // call observes the renamed device.
            deviceCenter.AddDeviceObserver(observer, SimulatedDevice.Name, (o, device, changeType) => devicePointer = device);
            deviceCenter.RunLoopOnce();
            deviceCenter.RemoveDeviceObserver(observer, SimulatedDevice.Name);
            observer.Free();
            // The wrapper is made from the native pointer captured by the arrival callback.
            return factory.CreateDeviceWrapper(devicePointer, false);
        }

        private static Assembly BuiltDevicePlugin()
        {
            // The plug-in is loaded by file name from the app base directory.
            return Assembly.LoadFrom(Path.Combine(new FileUtility().AppBaseDirectory, "DeviceCapsurePlugin.dll"));
        }

        [Fact]
        public void TheCapsurePluginIsTakenForTheCapsureDeviceOnlyAndHoldsItsBrandingInterface()
        {
            var processor = new DevicePluginAssemblyProcessor(null, new ConsoleLogImplementation());
            var plugin = BuiltDevicePlugin();

            processor.DeviceWrapper = ArrivedDeviceWrapper();
            // The processor decides from whatever DeviceWrapper it holds at the moment of the
            // call.
            var takenForCapsure = processor.ShouldProcessAssembly<IDeviceBrandingSet>(plugin);
            SimulatedDevice.Name = DeviceConstants.EyeOneProDeviceName;
            // A fresh wrapper for the renamed device replaces the first one.
            processor.DeviceWrapper = ArrivedDeviceWrapper();
            var takenForOtherDevice = processor.ShouldProcessAssembly<IDeviceBrandingSet>(plugin);

            Assert.True(takenForCapsure);
            Assert.False(takenForOtherDevice);
            var brandingInterface = plugin.GetType("WelroLio.Capsure.Core.Device.ICapsureDeviceBrandingSet");
            // The interface is looked up by its simple name, so any interface with that name
            // counts.
            Assert.True(brandingInterface.IsInterface && brandingInterface.GetInterface(typeof(IDeviceBrandingSet).Name) != null);
        }

        [Fact]
        public void ACalibrateCommandAnsweredByTheDeviceMakesItReadyToMeasure()
        {
            var device = new WelroLio.Core.Device.Device(ArrivedDeviceWrapper(), null, null);
            // This wrapper is made only to run the SDK loop that delivers the answer to the
            // calibrate command.
            var deviceCenter = new DeviceServicesFactory().CreateDeviceCenterWrapper();
            var readyBefore = device.IsNotCalibratedReadyToCalibrate;

            // The returned object is disposed at once; the answer comes in on the next loop pass.
            using (device.SendCalibrateCommand())
            {
            }
            deviceCenter.RunLoopOnce();

            Assert.True(readyBefore);
            Assert.Equal(XRCalibrationStatus.Calibrated, device.CalibrationStatus);
            Assert.True(device.IsAvailableToMeasureReflective);
        }

        [Fact]
        public void ACalibratedDeviceTurnedToEmissiveIsNotReadyToMeasureReflective()
        {
            // The simulated device must list emissive mode before it can be switched to it.
            SimulatedDevice.Modes.Add(WelroLio.Core.Device.Device.DeviceModeEmissive);
            SimulatedDevice.CalibrationStatus = XRCalibrationStatus.Calibrated;
            var device = new WelroLio.Core.Device.Device(ArrivedDeviceWrapper(), null, null);

            device.CurrentMode = DeviceModes.Emissive;

            Assert.False(device.IsAvailableToMeasureReflective);
            // Being calibrated is kept apart from being available for reflective measuring.
            Assert.True(device.IsCalibratedNotAvailableToMeasureReflective);
        }
    }
}
