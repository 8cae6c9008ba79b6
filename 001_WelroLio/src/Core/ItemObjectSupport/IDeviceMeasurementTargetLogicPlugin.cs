/*
 * Tells whether measurements may be added to a user palette.
 */
using WelroLio.Core.Config;
using WelroLio.Core.ItemObjectSupport;

namespace WelroLio.Core.ItemObjectSupport
{
    public interface IDeviceMeasurementTargetLogicPlugin
    {
        bool CanAddMeasurementsToUserPalette { get; }
    }
}
