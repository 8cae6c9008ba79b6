using System;
using System.Linq;
using System.Runtime.InteropServices;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.Config;
using WelroLio.Core.Device;
using WelroLio.Core.Events;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;
using XRite.DeviceServices;
using Xunit;

namespace WelroLio.Tests.Device
{
    [Collection("SimulatedDevice")]
    public class MeasurementConversionTests : IDisposable
    {
        private readonly IInjectionContainer _previousContainer = InjectionContainerHolder.Container;

        public MeasurementConversionTests()
        {
            SimulatedDevice.Reset();
            // A colour takes its value dictionary from the container, as in the program.
            var container = new InjectionContainer(new StructureMapContainerImplementation());
            container.RegisterType<IColorValueKeyProvider, ColorValueKeyProvider>(true);
            container.RegisterType<IColorValueDictionary, ColorValueDictionary>(false);
            InjectionContainerHolder.Container = container;
        }

        public void Dispose()
        {
            InjectionContainerHolder.Container = _previousContainer;
            SimulatedDevice.Reset();
        }

        [Fact]
        public void AMeasureCommandIsAnsweredWithTheValuesSetAndConvertedToLabAndSpectral()
        {
            var reflectances = Enumerable.Range(0, 31).Select(i => 0.2 + i / 100d).ToArray();
            SimulatedDevice.CalibrationStatus = XRCalibrationStatus.Calibrated;
            SimulatedDevice.SetMeasurement(
                new XRMeasurementColor("Lab", 52.5, 10.25, -30.75) { IlluminantName = "D65", Observer = "10" },
                new XRMeasurementColor("Spectral", reflectances) { SpectralRanges = new[] { 400 } });

            // The measurement arrives through the device centre's command response callback.
            var factory = new DeviceServicesFactory();
            var deviceCenter = factory.CreateDeviceCenterWrapper();
            var observer = GCHandle.Alloc(this);
            var devicePointer = IntPtr.Zero;
            IXRMeasurementSetWrapper measurementSet = null;
            deviceCenter.AddDeviceObserver(observer, SimulatedDevice.Name, (o, device, changeType) => devicePointer = device);
            deviceCenter.AddCommandResponseObserver(observer, SimulatedDevice.Name,
                (o, response) => measurementSet = factory.CreateResponseWrapper(response, false).CopyMeasurementSetWrapper(), false);
            deviceCenter.RunLoopOnce();
            var measuringDevice = new WelroLio.Core.Device.Device(factory.CreateDeviceWrapper(devicePointer, false), null, null);
            using (measuringDevice.SendMeasureCommand())
            {
            }
            deviceCenter.RunLoopOnce();
            observer.Free();

            var logger = new ConsoleLogImplementation();
            // Making Lab and spectral values needs neither the colour engine nor the display transforms.
            var colorValueFactory = new ColorValueFactory(null, null, null, logger, new ColorValueKeyProvider(), null);
            var colorSpecConverter = new ColorSpecConverter(new ColorSpecListModel(new EventAggregatorWrapper(new EventAggregatorImplementation())));
            var colors = new MeasurementSetToColorConverter(colorValueFactory, colorSpecConverter, logger)
                .Convert(measurementSet, measuringDevice.ModelNumber, false, MeasurementUVFilters.NotSet);

            var values = Assert.Single(colors).ColorValues.Values.ToList();
            var lab = Assert.Single(values.OfType<IColorValueLab>());
            Assert.Equal(new[] { 52.5, 10.25, -30.75 }, new[] { lab.L, lab.A, lab.B });
            Assert.Equal(IlluminantTypes.D65, lab.ColorSpec.IlluminantType);
            Assert.Equal(ObserverTypes.Ten, lab.ColorSpec.Observer);
            var spectral = Assert.Single(values.OfType<IColorValueSpectral>());
            Assert.Equal(400, spectral.FirstWavelength);
            Assert.Equal(reflectances, spectral.Reflectances);
        }
    }
}
