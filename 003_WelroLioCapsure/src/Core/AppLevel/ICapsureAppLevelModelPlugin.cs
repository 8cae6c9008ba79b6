using WelroLio.Core.Config;

namespace WelroLio.Capsure.Core.AppLevel
{
    /// <summary>
    /// The edition plug-in of the Capsure app level.
    /// </summary>
    [AppLevel("WelroLio Capsure (Edition)")]
    public interface ICapsureAppLevelModelPlugin : IAppLevelModelPlugin
    {
    }
}
