namespace WelroLio.Core.Config
{
    /// <summary>
    /// The start-up and shutdown decisions, held by one model.
    /// </summary>
    public interface IStartupShutdownPluginModel : IStartupPluginModel, IShutdownPluginModel
    {
    }
}
