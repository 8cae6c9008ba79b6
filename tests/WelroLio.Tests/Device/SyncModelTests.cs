/*
 * Runs the sync models end to end. In the first test, a full sync goes against a
 * SyncServiceStandIn service reached over SOAP, and the service refuses it. The sync must end with
 * that refusal collected as its one error, no session left, and the export step still run once. In
 * the second test, an offline cache file is backed up to an archive, changed, then restored to its
 * backed-up text. The nested classes supply a device that is always connected as "SN-1", an export
 * step that counts its runs, a factory that points the SOAP client at the service's address, and
 * an archive path chosen in advance. The constructor swaps the holder's container for one with a
 * delegate helper, and Dispose restores the earlier one.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.ServiceModel;
using System.Threading;
using WelroLio.Capsure.Core.Device;
using WelroLio.Capsure.Core.Sync;
using WelroLio.Capsure.Core.WebService;
using WelroLio.Capsure.SyncWebService;
using WelroLio.Capsure.UI;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using WelroLio.Tests.ImportExport;
using WelroLio.Tests.Licence;
using Xunit;

namespace WelroLio.Tests.Device
{
    // The sync models take their delegate helper from the container holder, which other tests swap.
    [Collection("SimulatedDevice")]
    public class SyncModelTests : IDisposable
    {
        /// <summary>
        /// The real tracker follows the app's device state tracker, whose collaborators need WPF: this one holds a
        /// connected device.
        /// </summary>
        private class ConnectedDevice : ISyncDeviceStateTracker
        {
            /// <summary>
            /// The accessors keep no handlers, so the event is never raised.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
            public bool HasActiveDeviceId => true;
            public string ActiveDeviceId => "SN-1";
            public bool IsActiveDeviceCalibrating => false;
            public string ActiveDeviceSecurityKey => "device-key";
        }

        /// <summary>
        /// The real export reads the device palette from the item state tracker, which needs the WPF app level model:
        /// this one only records that the export step ran.
        /// </summary>
        private class ExportStep : ISyncExportMeasurementsModel
        {
            public event Action LastExportedPaletteUpdated { add { } remove { } }
            /// <summary>
            /// Public so the test can read how many times the configured-path export ran.
            /// </summary>
            public int ExportCount;
            public bool IsExportingMeasurements => false;
            public Palette LastExportedPalette => null;
            /// <summary>
            /// Both steps end at once by calling their end action on the caller's thread.
            /// </summary>
            public void ExamineMeasurementFanDecks(string deviceId, Action endAction) => endAction();
            public void BeginExport(string deviceId, string exportFilePath, Action exportCompletedAction) => exportCompletedAction();

            /// <summary>
            /// Only this export path is counted.
            /// </summary>
            public void BeginExportToConfiguredPath(string deviceId, Action exportCompletedAction)
            {
                ExportCount++;
                exportCompletedAction();
            }
        }

        private class StandInFactory : ISyncWebServiceFactory
        {
            public StandInFactory(SyncServiceStandIn.SyncServiceStandIn service)
            {
                // The client talks plain BasicHttpBinding to the address the service listens on.
                SyncWebServiceClient = new SyncSvcSoapClient(new BasicHttpBinding(), new EndpointAddress(service.Address));
            }

            public ISyncWebServiceClient SyncWebServiceClient { get; }
        }

        private class ChosenArchive : IOfflineCacheSyncDialogShower
        {
            /// <summary>
            /// The same path is used for saving and opening, so the restore reads the archive the
            /// backup wrote.
            /// </summary>
            public string ArchiveFilePath;
            public string GetSaveCacheArchiveFilePath() => ArchiveFilePath;
            public string GetOpenCacheArchiveFilePath() => ArchiveFilePath;
        }

        /// <summary>
        /// Read by the field initialiser before the constructor swaps the container.
        /// </summary>
        private readonly IInjectionContainer _previousContainer = InjectionContainerHolder.Container;

        public SyncModelTests()
        {
            // The sync models end through the delegate helper they take from the container, as in the program.
            var container = new InjectionContainer(new StructureMapContainerImplementation());
            // One shared delegate helper, which the sync models take from the container.
            container.RegisterSingletonInstance<IDelegateHelper>(new DelegateHelper(new ConsoleLogImplementation()));
            InjectionContainerHolder.Container = container;
        }

        public void Dispose()
        {
            InjectionContainerHolder.Container = _previousContainer;
        }

        [Fact]
        public void AFullSyncRefusedByTheSyncServiceEndsWithTheRefusalCollectedAsItsError()
        {
            // The service is disposed when the test ends, whatever its result.
            using (var service = new SyncServiceStandIn.SyncServiceStandIn())
            {
                var device = new ConnectedDevice();
                var logger = new ConsoleLogImplementation();
                var delegateHolder = new SimpleDelegateHolder(new DelegateHolder<string, object>(), new DelegateHelper(logger));
                var errors = new SyncErrorCollector();
                // The web service model reaches the service only through this factory's client.
                var webServiceModel = new SyncWebServiceModel(new StandInFactory(service));
                var fileInfoSyncModel = new FileInfoSyncModel(device, delegateHolder, errors, webServiceModel, new FileInfoModel(new DelegateHelper(logger)));
                var exportStep = new ExportStep();
                // SyncModel runs the combined file info and export model, which runs the file info
                // sync and then the export step.
                var syncModel = new SyncModel(device, delegateHolder, errors,
                    new FileInfoSyncAndExportMeasModel(device, delegateHolder, errors, fileInfoSyncModel, exportStep));
                var ended = new ManualResetEvent(false);

                // The sync runs asynchronously; the wait below allows 20 seconds for it to end.
                syncModel.BeginFullSync(() => ended.Set());

                Assert.True(ended.WaitOne(20000));
                Assert.Equal(SyncResults.FinishedWithError, syncModel.LastSyncResult);
                Assert.Equal("SN-1", syncModel.LastSyncDeviceId);
                Assert.False(syncModel.IsSyncInProgress);
                Assert.Equal(SyncErrorGroupTypes.FullSync, errors.ErrorGroupType);
                // The single collected error mentions the refusal.
                Assert.Contains("refused", Assert.Single(errors.Errors));
                // The service received exactly one request.
                Assert.Equal(1, service.RequestCount);
                Assert.Null(webServiceModel.SessionId);
                // The export of the device's measurements still runs after the refused file info step.
                Assert.Equal(1, exportStep.ExportCount);
            }
        }

        [Fact]
        public void ABackupRestoredGivesTheOfflineCacheBackTheFilesItHeldWhenBackedUp()
        {
            using (var files = new TempAppFileUtility())
            {
                // The cached file sits under the user app data root, in the cache folder's
                // Fandecks subfolder.
                var cachedFile = Path.Combine(files.GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser), OfflineCacheSyncModel.CacheFolderName, "Fandecks", "deck.cxf");
                Directory.CreateDirectory(Path.GetDirectoryName(cachedFile));
                File.WriteAllText(cachedFile, "backed up");
                var archive = new ChosenArchive { ArchiveFilePath = Path.Combine(files.Root, "cache.archive") };
                var logger = new ConsoleLogImplementation();
                var delegateHolder = new SimpleDelegateHolder(new DelegateHolder<string, object>(), new DelegateHelper(logger));
                // The compressor comes from the archive tests, and the file utility gives the
                // models their special folders.
                var model = new OfflineCacheSyncModel(new ConnectedDevice(), delegateHolder, new SyncErrorCollector(), archive, FolderArchiveTests.CreateCompressor(), files);
                // The event resets itself after each successful wait, so one event serves both the
                // backup and the restore.
                var ended = new AutoResetEvent(false);

                // True backs the cache up into the chosen archive.
                model.BeginCacheSync(true, () => ended.Set());
                Assert.True(ended.WaitOne(20000));
                // The file changes after the backup, so only a restore can bring the old text
                // back.
                File.WriteAllText(cachedFile, "changed after the backup");
                // False restores the cache from the same archive.
                model.BeginCacheSync(false, () => ended.Set());
                Assert.True(ended.WaitOne(20000));

                Assert.Equal(SyncResults.FinishedWithSuccess, model.LastSyncResult);
                // The file holds the text it had when it was backed up.
                Assert.Equal("backed up", File.ReadAllText(cachedFile));
            }
        }
    }
}
