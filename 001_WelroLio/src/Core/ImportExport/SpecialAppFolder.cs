/*
 * Special application folders, resolved through IAppFileUtility. No value is given explicitly, so
 * AlraLioDataRootCommon is zero and the default, AudioTags is fifteen, and inserting a member
 * shifts every later number.
 */
namespace WelroLio.Core.ImportExport
{
    public enum SpecialAppFolder
    {
        AlraLioDataRootCommon,
        AppDataRootCommon,
        AppDataRootUser,
        SystemPalettes,
        BridgePalettes,
        BridgePalettesBackup,
        DefaultImages,
        UserPalettes,
        UserPalettesBackup,
        Images,
        FolderWatcherDropBox,
        IlluminantFolderWatcher,
        PresetBridgePalettes,
        DevicePalettes,
        DevicePalettesBackup,
        AudioTags
    }
}
