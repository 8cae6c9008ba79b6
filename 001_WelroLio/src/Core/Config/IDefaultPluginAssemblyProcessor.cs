namespace WelroLio.Core.Config
{
    /// <summary>
    /// The assembly processor plug-in loading uses when it is given none.
    /// </summary>
    public interface IDefaultPluginAssemblyProcessor : IPluginAssemblyProcessor
    {
    }
}
