namespace WelroLio.Core.UI
{
    /// <summary>
    /// Optional plug-in that supplies the quit command in place of the default one.
    /// </summary>
    public interface IAppQuitViewModelPlugin : IAppQuitViewModelPluginBase
    {
    }
}
