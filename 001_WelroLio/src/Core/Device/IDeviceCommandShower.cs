/*
 * Writes the device command list to the log.
 */
using WelroLio.Core.Device;

namespace WelroLio.Core.Device
{
    public interface IDeviceCommandShower
    {
        void DumpCommandListToLog();
    }
}
