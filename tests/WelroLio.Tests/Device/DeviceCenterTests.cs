using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using WelroLio.Capsure.Core.AppLevel;
using WelroLio.Core.Config;
using WelroLio.Core.Device;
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
        /// </summary>
        private class CapsureAppPluginLoader : IAppPluginLoader
        {
            public T LoadSinglePluginInstance<T>(bool allowZeroPlugins)
            {
                return (T)(object)new CapsureDeviceAppLevelModelPlugin();
            }

            public T LoadSinglePluginInstance<T>()
            {
                return LoadSinglePluginInstance<T>(false);
            }

            public T LoadSingleOptionalPluginInstance<T>()
            {
                return LoadSinglePluginInstance<T>(true);
            }
        }

        private readonly TempAppFileUtility _files = new TempAppFileUtility();
        private readonly DeviceCenter _deviceCenter;

        public DeviceCenterTests()
        {
            SimulatedDevice.Reset();
            var logger = new LogWrapper(new ConsoleLogImplementation());
            var fileUtility = new FileUtility();
            var delegateHelper = new DelegateHelper(logger);
            var container = new InjectionContainer(new StructureMapContainerImplementation());
            container.RegisterType<IListDictionary<IDevice, string>, ListDictionary<IDevice, string>>(false);
            var commonType = typeof(OptionsModel).Assembly.GetType("WelroLio.Core.Config.CommonOptionsModel");
            var common = (ICommonOptionsModel)Activator.CreateInstance(commonType, fileUtility, delegateHelper, logger, _files);
            var options = new OptionsModel(fileUtility, delegateHelper, logger, _files, common);
            var deviceAppLevelModel = new DeviceAppLevelModel(new CapsureAppPluginLoader(), logger, options);
            var pluginLoader = new PluginLoader(fileUtility, container, logger, new DefaultPluginAssemblyProcessor(container));
            var deviceFactory = new DeviceFactory(new DevicePluginLoader(pluginLoader, new DevicePluginAssemblyProcessor(container, logger)));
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
            var deviceCenter = (DeviceCenter)FormatterServices.GetUninitializedObject(typeof(DeviceCenter));
            Action<string, object> set = (name, value) => typeof(DeviceCenter).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(deviceCenter, value);
            set("_deviceFactory", deviceFactory);
            set("_delegateHolder", new DelegateHolder<string, CommandCompletedDelegateTypes>());
            set("_logger", logger);
            set("_injectionContainer", container);
            set("_delegateHelper", delegateHelper);
            set("_supportedDeviceNames", deviceAppLevelModel.GetSupportedDeviceNames());
            set("_timerDictionary", new ConcurrentDictionary<string, Timer>());
            typeof(DeviceCenter).GetMethod("RegisterDeviceCenterListeners", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(deviceCenter, new object[] { "WelroLio" });
            return deviceCenter;
        }

        public void Dispose()
        {
            _deviceCenter.Dispose();
            _files.Dispose();
            SimulatedDevice.Reset();
        }

        [Fact]
        public void TheDeviceIsListedWhenItArrivesAndDroppedWhenItLeaves()
        {
            var changes = new System.Collections.Concurrent.BlockingCollection<XRDeviceCenterDeviceChangeType>();
            _deviceCenter.DeviceUpdateReceived += (device, changeType) => changes.Add(changeType);

            _deviceCenter.RunLoopOnce();
            XRDeviceCenterDeviceChangeType arrived;
            Assert.True(changes.TryTake(out arrived, 10000));
            var listed = _deviceCenter.GetDevice(SimulatedDevice.DefaultName);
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
            SimulatedDevice.AnswersCommands = false;
            var completed = new ManualResetEvent(false);
            var response = new object();

            var sent = _deviceCenter.SendCommand(device, new DeviceServicesFactory().CreateCommandWrapper(DeviceCenter.MeasureCommandName),
                new Action<IXRDeviceCommandResponseWrapper>(r => { response = r; completed.Set(); }),
                CommandCompletedDelegateTypes.ActionWithResponse, 200);
            _deviceCenter.RunLoopOnce();

            Assert.True(sent);
            Assert.True(completed.WaitOne(10000));
            Assert.Null(response);
        }
    }
}
