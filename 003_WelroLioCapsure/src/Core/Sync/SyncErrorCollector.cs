/*
 * Holds one error list and one warning list for the current sync job, tagged with that job's
 * group. Every change is made under a lock and then raises a change event named "Errors", for
 * warnings as well, after the lock is released. Each Add method fills a localized resource string
 * with its arguments and appends the result; ClearAndCollectErrorsFor empties both lists and sets
 * the new group.
 */
using System.Collections.Generic;
using System.ComponentModel;
using WelroLio.Capsure.Properties;
using WelroLio.Core.Config;

namespace WelroLio.Capsure.Core.Sync
{
    /// <summary>
    /// Collects the errors and warnings of one sync job (a group) for the sync error list; each job clears the last
    /// job's list when it starts.
    /// </summary>
    [InjectedSingleton]
    public class SyncErrorCollector : ISyncErrorCollector
    {
        /// <summary>
        /// Guards the lists while they change; the Has properties and the exposed lists read them
        /// without taking it.
        /// </summary>
        private readonly object _lock = new object();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Holds the enum's default value until the first job starts.
        /// </summary>
        public SyncErrorGroupTypes ErrorGroupType { get; private set; }

        /// <summary>
        /// The list object never changes, only its contents, so a bound reader keeps the same
        /// instance and relies on the "Errors" event to refresh.
        /// </summary>
        public List<string> Errors { get; } = new List<string>();

        public List<string> Warnings { get; } = new List<string>();

        public bool HasErrors => Errors.Count > 0;

        public bool HasWarnings => Warnings.Count > 0;

        public bool HasErrorsOrWarnings => HasErrors || HasWarnings;

        public void ClearAndCollectErrorsFor(SyncErrorGroupTypes syncErrorGroupType)
        {
            lock (_lock)
            {
                ErrorGroupType = syncErrorGroupType;
                Errors.Clear();
                Warnings.Clear();
            }
            // Raised after the lock is released, so handlers run without holding it.
            NotifyErrorsChanged();
        }

        public void AddGeneralError(string localizedErrorMessage)
        {
            Add(Errors, localizedErrorMessage);
        }

        public void AddSyncServiceError(string localizedErrorMessage, int statusCode, string statusMessage)
        {
            // The localized message, the service's status code and its status message fill the
            // resource's placeholders in that order.
            Add(Errors, string.Format(Resources.SyncErrorCollector_SyncServiceError, localizedErrorMessage, statusCode, statusMessage));
        }

        public void AddFileDownloadError(string fileName, string unlocalizedErrorMessage)
        {
            Add(Errors, string.Format(Resources.SyncErrorCollector_FileDownloadError, fileName, unlocalizedErrorMessage));
        }

        public void AddFileSizeDownloadError(string fileName)
        {
            Add(Errors, string.Format(Resources.SyncErrorCollector_FileSizeDownloadError, fileName));
        }

        public void AddDeviceNotAvailableError()
        {
            Add(Errors, Resources.SyncErrorCollector_DeviceNotAvailableError);
        }

        public void AddDeviceFileError(string fileName, string errorCodeString)
        {
            Add(Errors, string.Format(Resources.SyncErrorCollector_DeviceFileError, fileName, errorCodeString));
        }

        public void AddDeviceSendingFileError(string fileName)
        {
            Add(Errors, string.Format(Resources.SyncErrorCollector_DeviceSendingFileError, fileName));
        }

        public void AddDeviceCommandError()
        {
            Add(Errors, Resources.SyncErrorCollector_DeviceCommandError);
        }

        public void AddDeviceCommandError(string commandName, string errorCodeString)
        {
            Add(Errors, string.Format(Resources.SyncErrorCollector_DeviceCommandErrorNamed, commandName, errorCodeString));
        }

        public void AddExportMeasurementsError(bool isForExamining)
        {
            // The flag chooses between the examine text and the export text.
            Add(Errors, isForExamining ? Resources.SyncErrorCollector_ExamineMeasurementsError : Resources.SyncErrorCollector_ExportMeasurementsError);
        }

        public void AddExportMeasurementsWarning(int colorsOnDevice, int colorsExported)
        {
            // The exported count is passed before the on-device count, the reverse of the
            // parameter order.
            Add(Warnings, string.Format(Resources.SyncErrorCollector_ExportMeasurementsWarning, colorsExported, colorsOnDevice));
        }

        private void Add(List<string> list, string message)
        {
            lock (_lock)
            {
                list.Add(message);
            }
            NotifyErrorsChanged();
        }

        private void NotifyErrorsChanged()
        {
            // Warnings also raise "Errors", so one listener covers both lists.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Errors"));
        }
    }
}
