/*
 * Starts watching lighting files; disposal ends the watching.
 */
using System;

namespace WelroLio.Core.ImportExport
{
    public interface ILightingFolderWatcher : IDisposable
    {
        void StartWatchingLightingFiles();
    }
}
