/*
 * Declares downloading a set of files with an end callback, and exposes the file in progress with
 * change notification. Implementations are disposable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace WelroLio.Capsure.Core.Sync
{
    public interface ISyncDownloadModel : INotifyPropertyChanged, IDisposable
    {
        void BeginFileDownloads( IEnumerable<FileInfoItem> fileInfos, Action downloadEndAction );
        FileInfoItem CurrentFile { get; }
    }
}
