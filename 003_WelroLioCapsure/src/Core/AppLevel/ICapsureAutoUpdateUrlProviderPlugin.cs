using WelroLio.Core.Config;
using WelroLio.Core.Update;

namespace WelroLio.Capsure.Core.AppLevel
{
    /// <summary>
    /// Where the Capsure app level finds its update feed.
    /// </summary>
    [AppLevel("WelroLio Capsure (Edition)")]
    public interface ICapsureAutoUpdateUrlProviderPlugin : IAutoUpdateUrlProviderPlugin
    {
    }
}
