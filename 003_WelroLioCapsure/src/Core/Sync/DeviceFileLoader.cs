/*
 * Both commands start with a file-open dialog for one file and return quietly if the user cancels.
 * Decompression asks for a target in a save dialog that suggests the source name without its
 * extension, and shows an error message if the compressor reports failure. An upload clears the
 * error list under the file-upload group, logs and collects a sending error with the file name,
 * and queues the end action.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using log4net;
using WelroLio.Capsure.Properties;
using WelroLio.Capsure.UI;
using WelroLio.Core.Compression;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Capsure.Core.Sync
{
    /// <summary>
    /// The file commands of the sync screen: decompressing a sync file the user picks into a file the user names, and
    /// uploading a file the user picks to the device. The device SDK's commands carry no file data (a command has a
    /// name only), so an upload ends with the file collected as not sent.
    /// </summary>
    [InjectedSingleton]
    public class DeviceFileLoader : IDeviceFileLoader
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly ITimedSyncDialogShower _timedSyncDialogShower;
        private readonly IFileDataCompressor _fileDataCompressor;
        private readonly ISyncErrorCollector _syncErrorCollector;
        private readonly IDelegateHelper _delegateHelper;

        public DeviceFileLoader(ITimedSyncDialogShower timedSyncDialogShower, IFileDataCompressor fileDataCompressor, ISyncErrorCollector syncErrorCollector, IDelegateHelper delegateHelper)
        {
            _timedSyncDialogShower = timedSyncDialogShower;
            _fileDataCompressor = fileDataCompressor;
            _syncErrorCollector = syncErrorCollector;
            _delegateHelper = delegateHelper;
        }

        /// <summary>
        /// Returns false only when the user picks no file, and then neither the end action is
        /// queued nor the error list touched; true means the attempt ended, not that the file
        /// reached the device.
        /// </summary>
        public bool BeginUploadUserSelectedFile(Action updateEndAction)
        {
            var filePath = PickFile(Resources.DeviceFileLoader_UploadTitle);
            if (filePath == null)
            {
                return false;
            }
            _syncErrorCollector.ClearAndCollectErrorsFor(SyncErrorGroupTypes.FileUpload);
            Log.ErrorFormat("The file [{0}] cannot be sent: the device commands carry no file data.", filePath);
            // Only the file name, not the full path, goes into the error shown to the user.
            _syncErrorCollector.AddDeviceSendingFileError(Path.GetFileName(filePath));
            _delegateHelper.BeginInvoke(updateEndAction);
            return true;
        }

        public void DecompressUserSelectedFile()
        {
            var filePath = PickFile(Resources.DeviceFileLoader_DecompressTitle);
            if (filePath == null)
            {
                return;
            }
            // A null result and a result without a path both count as a cancelled save.
            var target = _timedSyncDialogShower.ShowTopMostFileSaveDialog(Resources.DeviceFileLoader_DecompressTargetTitle, Resources.DeviceFileLoader_FileFilter, Path.GetFileNameWithoutExtension(filePath), 0);
            if (target == null || target.FilePath == null)
            {
                return;
            }
            // Only a false return from the compressor shows the message, which names the source
            // file.
            if (!_fileDataCompressor.DecompressAndWriteToFile(filePath, target.FilePath))
            {
                _timedSyncDialogShower.ShowTopMostMessageDialog(Resources.DeviceFileLoader_DecompressTitle, string.Format(Resources.DeviceFileLoader_DecompressFailed, filePath), MessageBoxImage.Error);
            }
        }

        private string PickFile(string title)
        {
            // Multi-select is off, so only the first path matters; a null or an empty array gives
            // null, which both callers treat as a cancel.
            var filePaths = _timedSyncDialogShower.ShowTopMostFileOpenDialog(title, Resources.DeviceFileLoader_FileFilter, false, 0);
            return filePaths != null ? filePaths.FirstOrDefault() : null;
        }
    }
}
