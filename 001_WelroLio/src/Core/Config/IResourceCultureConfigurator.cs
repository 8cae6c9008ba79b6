using System.Globalization;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Interface for class that performs culture update in resource and application assembly.
    /// </summary>
    [AppLevelVerifiedPluginInterface(specifyingRequiresAppLevelKey: true)]
    public interface IResourceCultureConfigurator
    {
        /// <summary>
        /// Applies the culture to resource and application assemblies.
        /// </summary>
        void Configure(CultureInfo culture);
    }
}
