/*
 * Raises events with string arguments when illuminants are added, deleted, modified or renamed,
 * where a rename carries two strings. It also starts processing its illuminant queue and is
 * disposable.
 */
using System;

namespace WelroLio.Core.ImportExport
{
    public interface IIlluminantFolderWatcher : IDisposable
    {
        event Action<string> NewIlluminantDetected;
        event Action<string> DeleteIlluminantDetected;
        event Action<string> ModifyIlluminantDetected;
        event Action<string, string> RenameIlluminantDetected;

        void StartProcessingIlluminantQueue();
    }
}
