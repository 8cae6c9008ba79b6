namespace WelroLio.Core.Bridging
{
    /// <summary>
    /// Marker of a watcher created at startup.
    /// </summary>
    public interface IUserPaletteBridgeWatcher
    {
    }
}
