namespace WelroLio.Core.Config
{
    /// <summary>
    /// Watches the options for changed sync locations and syncs the palettes set to sync with them.
    /// </summary>
    public interface IOptionsWatcher
    {
    }
}
