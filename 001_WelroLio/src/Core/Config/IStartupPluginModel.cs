namespace WelroLio.Core.Config
{
    /// <summary>
    /// What the optional start-up plug-in decides at start-up load.
    /// </summary>
    [InjectByDefaultUsing(typeof(IStartupShutdownPluginModel))]
    public interface IStartupPluginModel
    {
        bool ShouldLoadDevicePalettes { get; }
        void LoadAdditionalSystemPalettes();
    }
}
