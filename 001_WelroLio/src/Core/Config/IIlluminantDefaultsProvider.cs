namespace WelroLio.Core.Config
{
    /// <summary>
    /// Interface for object that provides values needed for illuminant configuration.
    /// </summary>
    [InjectByDefaultUsing(typeof(AppLevelModel))]
    public interface IIlluminantDefaultsProvider
    {
        /// <summary>
        /// Whether the default illuminant store is used.
        /// </summary>
        bool IsDefaultIlluminantStore { get; }
    }
}
