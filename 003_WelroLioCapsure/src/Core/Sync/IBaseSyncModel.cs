namespace WelroLio.Capsure.Core.Sync
{
    /// <summary>
    /// The state every sync model shows the sync screen.
    /// </summary>
    public interface IBaseSyncModel
    {
        bool IsSyncInProgress { get; }
        string CurrentSyncStatus { get; }
        SyncResults LastSyncResult { get; }
    }
}
