namespace WelroLio.Core.Config
{
    /// <summary>
    /// Well-known app folders; no explicit numbers, so inserting a member renumbers all later ones.
    /// </summary>
    public enum SpecialAppFolder
    {
        /// <summary>
        /// Common data root for the company.
        /// </summary>
        CompanyDataRootCommon,
        AppDataRootCommon,
        AppDataRootUser,
        SystemPalettes,
        BridgePalettes,
        UserPalettes,
        DownloadedPalettes,
        Images,
        IlluminantFolderWatcher,
        Logs,
        ZenviraLive,
        ZenviraLiveCache,
        ConflictPalettes,
        BridgePalettesBackup,
        UserPalettesBackup,
        DevicePalettes,
        DevicePalettesBackup,
        DefaultImages,
        PresetBridgePalettes,
        FolderWatcherDropBox,
        AudioTags,
        // Files handed over at start-up go to the drop box the running instance watches.
        ImportStartViewToSwatchbook = FolderWatcherDropBox,
    }
}
