namespace WelroLio.Core.Config
{
    /// <summary>
    /// What the optional start-up plug-in decides at shutdown save.
    /// </summary>
    [InjectByDefaultUsing(typeof(IStartupShutdownPluginModel))]
    public interface IShutdownPluginModel
    {
        bool ShouldStoreDevicePalettes { get; }
    }
}
