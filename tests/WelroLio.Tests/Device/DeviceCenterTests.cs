/*
 * Drives the device centre against the simulated device SDK. The tests cover a device arriving and
 * leaving, a command that times out without an answer, a measurement converted into Lab and
 * spectral values, the app-level permission check by device name, and a clean command. The
 * constructor resets the simulated device and swaps the holder's container for one with the device
 * and colour value types. It then builds the options models over _files, the device app level
 * model over CapsureAppPluginLoader, and a device factory over the real plug-in loader, and makes
 * the centre by reflection. Each test advances the SDK with RunLoopOnce and waits at most ten
 * seconds for callbacks. Dispose undoes all of this in reverse.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.Serialization;
using System.Linq;
using System.Threading;
using WelroLio.Capsure.Core.AppLevel;
using WelroLio.Capsure.Core.Device;
using WelroLio.Capsure.Core.Sync;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.Config;
using WelroLio.Core.Device;
using WelroLio.Core.Events;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;
using WelroLio.Tests.Licence;
using XRite.DeviceServices;
using Xunit;

namespace WelroLio.Tests.Device
{
    [Collection("SimulatedDevice")]
    public class DeviceCenterTests : IDisposable
    {
        /// <summary>
        /// The app plug-in loader scans AppCapsurePlugin.dll, whose windows Mono cannot load; the plug-in class itself loads.
        /// The Capsure app plug-in holds the device app level plug-in and no custom measurement converter.
        /// </summary>
        private class CapsureAppPluginLoader : IAppPluginLoader
        {
            /// <summary>
            /// The flag is not used: the Capsure device plug-in is returned for any T it
            /// implements, and default(T) for any other T, which is null for an interface.
            /// </summary>
            public T LoadSinglePluginInstance<T>(bool allowZeroPlugins)
            {
                object plugin = new CapsureDeviceAppLevelModelPlugin();
                return plugin is T ? (T)plugin : default(T);
            }

            public T LoadSinglePluginInstance<T>()
            {
                // Both parameterless forms end in the same call.
                return LoadSinglePluginInstance<T>(false);
            }

            public T LoadSingleOptionalPluginInstance<T>()
            {
                return LoadSinglePluginInstance<T>(true);
            }
        }

        /// <summary>
        /// Given to the options models as their app file utility and disposed in Dispose.
        /// </summary>
        private readonly TempAppFileUtility _files = new TempAppFileUtility();
        private readonly IInjectionContainer _previousContainer = InjectionContainerHolder.Container;
        private readonly LogWrapper _logger = new LogWrapper(new ConsoleLogImplementation());
        private readonly DelegateHelper _delegateHelper;
        private readonly DeviceAppLevelModel _deviceAppLevelModel;
        private readonly DeviceFactory _deviceFactory;
        private readonly DeviceCenter _deviceCenter;

        public DeviceCenterTests()
        {
            // Clears simulated device state left by an earlier test in the collection before
            // anything is built on it.
            SimulatedDevice.Reset();
            var logger = _logger;
            var fileUtility = new FileUtility();
            var delegateHelper = _delegateHelper = new DelegateHelper(logger);
            var container = new InjectionContainer(new StructureMapContainerImplementation());
            container.RegisterType<IListDictionary<IDevice, string>, ListDictionary<IDevice, string>>(false);
            // A colour takes its value dictionary from the container, as in the program.
            container.RegisterType<IColorValueKeyProvider, ColorValueKeyProvider>(true);
            // False gives each colour its own value dictionary.
            container.RegisterType<IColorValueDictionary, ColorValueDictionary>(false);
            // Set before any model or colour is created, so anything that resolves through the
            // holder finds these registrations.
            InjectionContainerHolder.Container = container;
            // The common options model is found by its full name in the assembly of OptionsModel
            // and created with Activator. Its constructor takes the file utility, delegate helper,
            // logger and _files in that order, and a mismatch fails at CreateInstance.
            var commonType = typeof(OptionsModel).Assembly.GetType("WelroLio.Core.Config.CommonOptionsModel");
            var common = (ICommonOptionsModel)Activator.CreateInstance(commonType, fileUtility, delegateHelper, logger, _files);
            var options = new OptionsModel(fileUtility, delegateHelper, logger, _files, common);
            var deviceAppLevelModel = _deviceAppLevelModel = new DeviceAppLevelModel(new CapsureAppPluginLoader(), logger, options);
            var pluginLoader = new PluginLoader(fileUtility, container, logger, new DefaultPluginAssemblyProcessor(container));
            // Device plug-ins are loaded through the general plug-in loader, filtered by the
            // device plug-in processor.
            var deviceFactory = _deviceFactory = new DeviceFactory(new DevicePluginLoader(pluginLoader, new DevicePluginAssemblyProcessor(container, logger)));
            _deviceCenter = CreateDeviceCenter(deviceAppLevelModel, deviceFactory, logger, container, delegateHelper);
        }

        /// <summary>
        /// The device centre's constructor takes the app level model only for its title, but that model's interface
        /// carries WPF images (BitmapFrame, ImageSource): Mono loads neither the real model, nor a class implementing the
        /// interface, nor a remoting proxy of it. So the centre is made without its constructor and given, field by field,
        /// what the constructor gives it; then its own registration with the device SDK runs.
        /// </summary>
        private static DeviceCenter CreateDeviceCenter(IDeviceAppLevelModel deviceAppLevelModel, IDeviceFactory deviceFactory, ILogger logger, IInjectionContainer container, IDelegateHelper delegateHelper)
        {
            // No constructor runs, so every field starts null or default. Each field the tested
            // members use must be set below.
            var deviceCenter = (DeviceCenter)FormatterServices.GetUninitializedObject(typeof(DeviceCenter));
            // GetField returns null for a field name that does not exist, and SetValue then
            // throws, so these names must match DeviceCenter's private fields exactly.
            Action<string, object> set = (name, value) => typeof(DeviceCenter).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(deviceCenter, value);
            set("_deviceFactory", deviceFactory);
            set("_delegateHolder", new DelegateHolder<string, CommandCompletedDelegateTypes>());
            set("_logger", logger);
            set("_injectionContainer", container);
            set("_delegateHelper", delegateHelper);
            set("_supportedDeviceNames", deviceAppLevelModel.GetSupportedDeviceNames());
            set("_timerDictionary", new ConcurrentDictionary<string, Timer>());
            // Invoked with the name string only after all the fields are set.
            typeof(DeviceCenter).GetMethod("RegisterDeviceCenterListeners", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(deviceCenter, new object[] { "WelroLio" });
            return deviceCenter;
        }

        public void Dispose()
        {
            // The centre is disposed before the container is restored and the simulated device
            // reset.
            _deviceCenter.Dispose();
            _files.Dispose();
            InjectionContainerHolder.Container = _previousContainer;
            SimulatedDevice.Reset();
        }

        [Fact]
        public void TheDeviceIsListedWhenItArrivesAndDroppedWhenItLeaves()
        {
            // A blocking collection hands the change type from the event handler to the test
            // thread. TryTake then waits up to 10000 ms for it.
            var changes = new System.Collections.Concurrent.BlockingCollection<XRDeviceCenterDeviceChangeType>();
            _deviceCenter.DeviceUpdateReceived += (device, changeType) => changes.Add(changeType);

            // One pass of the SDK loop, in which the connected simulated device is reported as
            // arrived.
            _deviceCenter.RunLoopOnce();
            XRDeviceCenterDeviceChangeType arrived;
            Assert.True(changes.TryTake(out arrived, 10000));
            // The device object is taken while listed and kept, so its state can be checked after
            // it has left.
            var listed = _deviceCenter.GetDevice(SimulatedDevice.DefaultName);
            // The next loop pass reports the device as departed.
            SimulatedDevice.IsConnected = false;
            _deviceCenter.RunLoopOnce();
            XRDeviceCenterDeviceChangeType departed;
            Assert.True(changes.TryTake(out departed, 10000));

            Assert.Equal(XRDeviceCenterDeviceChangeType.XRDeviceCenterDeviceChangeTypeArrived, arrived);
            Assert.NotNull(listed);
            Assert.Equal(XRDeviceCenterDeviceChangeType.XRDeviceCenterDeviceChangeTypeDeparted, departed);
            Assert.False(listed.IsAvailableToApplication);
            Assert.False(_deviceCenter.HasDevices);
        }

        [Fact]
        public void ACommandTheDeviceNeverAnswersEndsWithNoResponseAfterItsTimeOut()
        {
            _deviceCenter.RunLoopOnce();
            var device = _deviceCenter.GetDevice(SimulatedDevice.DefaultName);
            // The simulated device will never reply to a command.
            SimulatedDevice.AnswersCommands = false;
            var completed = new ManualResetEvent(false);
            // Starts as a non-null object, so Assert.Null proves the callback itself ran and
            // passed null.
            var response = new object();

            // The last argument, 200, is the command's time-out, after which the centre ends the
            // command itself.
            var sent = _deviceCenter.SendCommand(device, new DeviceServicesFactory().CreateCommandWrapper(DeviceCenter.MeasureCommandName),
                new Action<IXRDeviceCommandResponseWrapper>(r => { response = r; completed.Set(); }),
                CommandCompletedDelegateTypes.ActionWithResponse, 200);
            // This pass sends the command, and the unanswered command is then ended by its
            // time-out.
            _deviceCenter.RunLoopOnce();

            Assert.True(sent);
            Assert.True(completed.WaitOne(10000));
            Assert.Null(response);
        }
    
        [Fact]
        public void AMeasurementReceivedFromTheDeviceIsConvertedToTheLabAndSpectralColourItWasGiven()
        {
            // 31 reflectances from 0.2 up to 0.5 in steps of 0.01: i = 0 gives 0.2 and i = 30
            // gives 0.5.
            var reflectances = Enumerable.Range(0, 31).Select(i => 0.2 + i / 100d).ToArray();
            // The device is marked calibrated so that it may measure.
            SimulatedDevice.CalibrationStatus = XRCalibrationStatus.Calibrated;
            SimulatedDevice.SetMeasurement(
                new XRMeasurementColor("Lab", 52.5, 10.25, -30.75) { IlluminantName = "D65", Observer = "10" },
                new XRMeasurementColor("Spectral", reflectances) { SpectralRanges = new[] { 400 } });
            // Making Lab and spectral values needs neither the colour engine nor the display transforms.
            var colorValueFactory = new ColorValueFactory(null, null, null, _logger, new ColorValueKeyProvider(), null);
            // The colour spec converter reads specs from a list model over its own event
            // aggregator.
            var colorSpecConverter = new ColorSpecConverter(new ColorSpecListModel(new EventAggregatorWrapper(new EventAggregatorImplementation())));
            var converter = new MeasurementSetConverter(new MeasurementSetToColorConverter(colorValueFactory, colorSpecConverter, _logger),
                new CapsureAppPluginLoader(), new DelegateHelperWrapper(_delegateHelper));
            var converted = new ManualResetEvent(false);
            // Each measurement set the centre reports is handed to the converter, and the event is
            // set when conversion ends.
            _deviceCenter.MeasuredColorsReceived += (device, measurementSet) => converter.BeginConvert(measurementSet, device, () => converted.Set());
            _deviceCenter.RunLoopOnce();

            // The command's returned object is disposed at once; the measurement arrives on the
            // next loop pass.
            using (_deviceCenter.GetDevice(SimulatedDevice.DefaultName).SendMeasureCommand())
            {
            }
            _deviceCenter.RunLoopOnce();

            Assert.True(converted.WaitOne(10000));
            // Exactly one colour was converted; its values are checked by type.
            var values = Assert.Single(converter.LastConvertedColors).ColorValues.Values.ToList();
            var lab = Assert.Single(values.OfType<IColorValueLab>());
            // The Lab numbers carry over unchanged.
            Assert.Equal(new[] { 52.5, 10.25, -30.75 }, new[] { lab.L, lab.A, lab.B });
            Assert.Equal(IlluminantTypes.D65, lab.ColorSpec.IlluminantType);
            // The SDK's illuminant "D65" and observer "10" become D65 and ObserverTypes.Ten.
            Assert.Equal(ObserverTypes.Ten, lab.ColorSpec.Observer);
            var spectral = Assert.Single(values.OfType<IColorValueSpectral>());
            // The first wavelength is taken from the first spectral range, 400.
            Assert.Equal(400, spectral.FirstWavelength);
            Assert.Equal(reflectances, spectral.Reflectances);
        }

        [Fact]
        public void OnlyADeviceTheAppLevelSupportsMayMeasure()
        {
            _deviceCenter.RunLoopOnce();
            var device = _deviceCenter.GetDevice(SimulatedDevice.DefaultName);

            // The same device object is asked again after the simulated name changes, and the
            // answer follows the new name.
            var capsureAllowed = _deviceAppLevelModel.IsDeviceActionAllowed(device, DeviceActions.HandheldMeasurement);
            SimulatedDevice.Name = DeviceConstants.EyeOneProDeviceName;
            var otherAllowed = _deviceAppLevelModel.IsDeviceActionAllowed(device, DeviceActions.HandheldMeasurement);

            Assert.True(capsureAllowed);
            Assert.False(otherAllowed);
        }

        [Fact]
        public void ACleanCommandAnsweredByTheDeviceLeavesItCleanedWithNoError()
        {
            _deviceCenter.RunLoopOnce();
            var errors = new SyncErrorCollector();
            // The clean model reports its errors into the collector.
            var cleanModel = new DeviceCleanModel(_deviceCenter, _deviceFactory, errors, _delegateHelper);
            var ended = new ManualResetEvent(false);

            // The device is named by its serial number, and the action runs when cleaning ends.
            cleanModel.CleanDevice(SimulatedDevice.DefaultSerialNumber, () => ended.Set());
            // This pass delivers the device's answer to the clean command.
            _deviceCenter.RunLoopOnce();

            Assert.True(ended.WaitOne(10000));
            Assert.True(cleanModel.WasDeviceCleanedByLastRequest);
            Assert.Empty(errors.Errors);
        }
}
}
