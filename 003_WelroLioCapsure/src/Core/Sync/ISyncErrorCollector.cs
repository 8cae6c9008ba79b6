/*
 * Collects sync error and warning messages under one SyncErrorGroupTypes value, exposed as
 * ErrorGroupType, which ClearAndCollectErrorsFor sets along with clearing. Each Add method records
 * one kind of failure from the inputs its signature shows. The Has flags summarize the Errors and
 * Warnings lists, and change notification lets views follow them.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace WelroLio.Capsure.Core.Sync
{
    public interface ISyncErrorCollector : INotifyPropertyChanged
    {
        SyncErrorGroupTypes ErrorGroupType { get; }
        void ClearAndCollectErrorsFor( SyncErrorGroupTypes syncErrorGroupType );

        List<string> Errors { get; }
        List<string> Warnings { get; }
        bool HasErrors { get; }
        bool HasWarnings { get; }
        bool HasErrorsOrWarnings { get; }

        void AddGeneralError( string localizedErrorMessage );
        void AddSyncServiceError( string localizedErrorMessage, int statusCode, string statusMessage );
        /// <summary>
        /// Takes an unlocalized message, unlike AddGeneralError and AddSyncServiceError, which take
        /// localized text.
        /// </summary>
        void AddFileDownloadError( string fileName, string unlocalizedErrorMessage );
        void AddFileSizeDownloadError( string fileName );
        void AddDeviceNotAvailableError();
        void AddDeviceFileError( string fileName, string errorCodeString );
        void AddDeviceSendingFileError( string fileName );
        void AddDeviceCommandError();
        void AddDeviceCommandError( string commandName, string errorCodeString );
        void AddExportMeasurementsError( bool isForExamining );
        /// <summary>
        /// This is the only warning adder; it takes the count of colors on the device and the count
        /// exported.
        /// </summary>
        void AddExportMeasurementsWarning( int colorsOnDevice, int colorsExported );
    }
}
