namespace WelroLio.Core.Config
{
    /// <summary>
    /// Filters app plug-in assemblies and types by the application's suite and app level.
    /// </summary>
    public interface IAppPluginAssemblyProcessor : IPluginAssemblyProcessor
    {
    }
}
