/*
 * Splits app-level device settings in two. The base interface lists supported device names for an
 * activation mode, and the derived one adds whether handheld measurement is allowed.
 */
using System.Collections.Generic;
using WelroLio.Core.Config;

namespace WelroLio.Core.Config
{
    [InjectByDefaultUsing(typeof(IAppLevelModel))]
    public interface IDeviceAppLevelModel : IDeviceAppLevelModelBase
    {
        bool IsHandheldMeasurementAllowed { get; }
    }

    public interface IDeviceAppLevelModelBase
    {
        List<string> GetSupportedDeviceNames(bool useStandardActivationMode);
    }
}
