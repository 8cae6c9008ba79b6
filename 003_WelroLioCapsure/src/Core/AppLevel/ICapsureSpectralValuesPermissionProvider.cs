using WelroLio.Core.Config;

namespace WelroLio.Capsure.Core.AppLevel
{
    /// <summary>
    /// Whether the Capsure app level exports spectral values.
    /// </summary>
    [AppLevel("WelroLio Capsure (Edition)")]
    public interface ICapsureSpectralValuesPermissionProvider : ISpectralValuesPermissionProvider
    {
    }
}
