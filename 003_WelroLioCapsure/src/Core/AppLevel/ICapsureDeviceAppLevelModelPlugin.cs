using WelroLio.Core.Config;
using WelroLio.Core.Device;

namespace WelroLio.Capsure.Core.AppLevel
{
    /// <summary>
    /// The devices the Capsure app level works with.
    /// </summary>
    [AppLevel("WelroLio Capsure (Edition)")]
    public interface ICapsureDeviceAppLevelModelPlugin : IDeviceAppLevelModelPlugin
    {
    }
}
