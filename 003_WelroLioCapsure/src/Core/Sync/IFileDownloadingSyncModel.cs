/*
 * Extends the base sync model with change-notified download progress: a visibility flag and the
 * FileInfoItem now downloading.
 */
using System.ComponentModel;

namespace WelroLio.Capsure.Core.Sync
{
    public interface IFileDownloadingSyncModel : IBaseSyncModel, INotifyPropertyChanged
    {
        bool ShowFileDownloadProgress { get; }
        FileInfoItem CurrentlyDownloadingFile { get; }
    }
}
