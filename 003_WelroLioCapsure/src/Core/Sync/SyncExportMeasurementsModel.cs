using System;
using System.Linq;
using System.Reflection;
using log4net;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.Utility;

namespace WelroLio.Capsure.Core.Sync
{
    /// <summary>
    /// Exports the measurements taken with a device (the colours of its device palette) to a CxF file, on a
    /// background thread; a failed export is collected as an error.
    /// </summary>
    [InjectedSingleton]
    public class SyncExportMeasurementsModel : ISyncExportMeasurementsModel
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>The CxF3 export option (FileImportExportOptionProvider's default export option).</summary>
        private const string CxfExportOptionId = "CxF3";
        private const string ConfiguredExportFileName = "Device measurements.cxf";

        private readonly IItemStateTracker _itemStateTracker;
        private readonly IFileImporterExporter _fileImporterExporter;
        private readonly IAppFileUtility _appFileUtility;
        private readonly ISyncErrorCollector _syncErrorCollector;
        private readonly IDelegateHelper _delegateHelper;

        public event Action LastExportedPaletteUpdated;

        public SyncExportMeasurementsModel(IItemStateTracker itemStateTracker, IFileImporterExporter fileImporterExporter, IAppFileUtility appFileUtility, ISyncErrorCollector syncErrorCollector, IDelegateHelper delegateHelper)
        {
            _itemStateTracker = itemStateTracker;
            _fileImporterExporter = fileImporterExporter;
            _appFileUtility = appFileUtility;
            _syncErrorCollector = syncErrorCollector;
            _delegateHelper = delegateHelper;
        }

        public bool IsExportingMeasurements { get; private set; }

        public Palette LastExportedPalette { get; private set; }

        /// <summary>
        /// The measurements are those of the device's palette: an error is collected when the device has none.
        /// </summary>
        public void ExamineMeasurementFanDecks(string deviceId, Action endAction)
        {
            if (GetDevicePalette(deviceId) == null)
            {
                _syncErrorCollector.AddExportMeasurementsError(true);
            }
            _delegateHelper.BeginInvoke(endAction);
        }

        public void BeginExportToConfiguredPath(string deviceId, Action exportCompletedAction)
        {
            var filePath = System.IO.Path.Combine(_appFileUtility.GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser), ConfiguredExportFileName);
            BeginExport(deviceId, filePath, exportCompletedAction);
        }

        public void BeginExport(string deviceId, string exportFilePath, Action exportCompletedAction)
        {
            IsExportingMeasurements = true;
            _delegateHelper.BeginInvoke(() =>
            {
                try
                {
                    Export(deviceId, exportFilePath);
                }
                finally
                {
                    IsExportingMeasurements = false;
                    _delegateHelper.Invoke(exportCompletedAction);
                }
            });
        }

        private void Export(string deviceId, string exportFilePath)
        {
            var palette = GetDevicePalette(deviceId);
            if (palette == null || palette.Colors.Count == 0)
            {
                Log.InfoFormat("Device [{0}] has no measurements to export.", deviceId);
                return;
            }
            try
            {
                var exportSettings = new PaletteExportSettings { ColorExportType = ColorExportTypes.VisibleValues };
                if (!_fileImporterExporter.ExportPaletteFile(palette, exportFilePath, exportSettings, CxfExportOptionId))
                {
                    _syncErrorCollector.AddExportMeasurementsError(false);
                    return;
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exporting the measurements of device [{0}] to [{1}] failed: {2}", deviceId, exportFilePath, e);
                _syncErrorCollector.AddExportMeasurementsError(false);
                return;
            }
            LastExportedPalette = palette;
            _delegateHelper.BeginInvoke(LastExportedPaletteUpdated);
        }

        private Palette GetDevicePalette(string deviceId)
        {
            var deviceItem = _itemStateTracker.DevicePalettesRootItem.Items.OfType<IDeviceItem>().FirstOrDefault(item => item.DeviceInfo.SerialNumber == deviceId);
            return deviceItem != null ? deviceItem.Palette : null;
        }
    }
}
