/*
 * Holds the two device routed commands; an abstract class with a private constructor cannot be
 * instantiated, which leaves only these static fields.
 */
using System.Windows.Input;

namespace WelroLio.UI.Command
{
    public abstract class DeviceCommands
    {
        public static readonly RoutedCommand CalibrateDeviceCommand = new RoutedCommand("CalibrateDevice", typeof(DeviceCommands));
        public static readonly RoutedCommand ClearMeasurementsCommand = new RoutedCommand("ClearMeasurements", typeof(DeviceCommands));

        private DeviceCommands()
        {
        }
    }
}
