/*
 * Declares examining a device's local cache against a set of update files, with a callback
 * parameter.
 */
using System;
using System.Collections.Generic;

namespace WelroLio.Capsure.Core.Sync
{
    public interface IFileLocalCacheChecker
    {
        void ExamineLocalCachedFiles( string deviceId, IEnumerable<FileInfoItem> updateFiles, Action endAction );
    }
}
