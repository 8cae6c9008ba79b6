using System.Globalization;
using WelroLio.Core.Config;

namespace WelroLio.Tests.Plugin
{
    /// <summary>
    /// The plug-in interface the loader looks for: it derives from the program's plug-in interface.
    /// </summary>
    public interface IFixtureCultureConfigurator : IResourceCultureConfigurator
    {
        CultureInfo ConfiguredCulture { get; }
    }

    /// <summary>
    /// Registered by the default convention when the loader scans this assembly.
    /// </summary>
    public class FixtureCultureConfigurator : IFixtureCultureConfigurator
    {
        public CultureInfo ConfiguredCulture { get; private set; }

        public void Configure(CultureInfo culture)
        {
            ConfiguredCulture = culture;
        }
    }
}
