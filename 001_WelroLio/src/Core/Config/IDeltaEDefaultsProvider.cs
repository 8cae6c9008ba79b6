using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Interface to provider of default Delta E configuration values.
    /// </summary>
    [InjectByDefaultUsing(typeof(AppLevelModel))]
    public interface IDeltaEDefaultsProvider
    {
        /// <summary>
        /// Default delta E calculation method.
        /// </summary>
        DeltaECalculations DefaultDeltaECalculation { get; }

        /// <summary>
        /// Default delta E threshold for display gamut warnings.
        /// </summary>
        double DefaultDeltaEDisplayGamutThreshold { get; }

        /// <summary>
        /// Default delta E threshold for bridge gamut warnings.
        /// </summary>
        double DefaultDeltaEBridgeGamutThreshold { get; }
    }
}
