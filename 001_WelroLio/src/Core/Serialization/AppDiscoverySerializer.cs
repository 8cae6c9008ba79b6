/*
 * Reads and writes the list of sync locations kept in AppDiscovery.config beside the application,
 * using one XmlSerializer built for List<SyncLocation>. Reading also resolves each location's
 * FileOption from its extension after deserialization.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using log4net;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Synchronization;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Serialization
{
    [InjectedSingleton]
    public class AppDiscoverySerializer : IAppDiscoverySerializer
    {
        private const string AppDiscoverySpecFilename = "AppDiscovery.config";

        // Application-level Logger
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Read once when the type is initialized, so a later change to the logger's error level is
        /// not seen here.
        /// </summary>
        private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;

        private readonly IFileUtility _fileUtility;
        private readonly IFileImportExportOptionProvider _fileImportExportOptionProvider;

        private readonly XmlSerializer _serializer;

        public AppDiscoverySerializer(IFileUtility fileUtility, IFileImportExportOptionProvider fileImportExportOptionProvider)
        {
            _fileUtility = fileUtility;
            _fileImportExportOptionProvider = fileImportExportOptionProvider;

            _serializer = new XmlSerializer(typeof(List<SyncLocation>));
        }

        private string GetAppDiscoverySpecFilename()
        {
            var path = _fileUtility.GetPathRelativeToApp(AppDiscoverySpecFilename);

            return path;
        }

        public void WriteAppDiscoverySpecs(List<SyncLocation> appDiscoverySpecs)
        {
            var path = GetAppDiscoverySpecFilename();

            // FileMode.Create replaces any existing spec file, so the written list fully replaces
            // the old one.
            using (var fileStream = new FileStream(path, FileMode.Create))
            {
                _serializer.Serialize(fileStream, appDiscoverySpecs);
            }
        }

        public List<SyncLocation> ReadAppDiscoverySpecs()
        {
            var path = GetAppDiscoverySpecFilename();

            // A missing file is logged when error logging is on and gives null rather than an
            // empty list, so callers must test for null.
            if (!_fileUtility.FileExists(path))
            {
                if (IsLogErrorEnabled)
                {
                    Log.ErrorFormat("Missing application discovery spec file [{0}]", path);
                }
                return null;
            }

            List<SyncLocation> syncLocations;
            using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
            using (var xmlReader = XmlReader.Create(fileStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                syncLocations = (List<SyncLocation>) _serializer.Deserialize(xmlReader);
            }

            foreach (SyncLocation syncLocation in syncLocations)
            {
                // FileOption is chosen in two steps: the first file type registered for the
                // extension, then the option for that extension and that type.
                FileImportExportTypes fileImportExportTypes = _fileImportExportOptionProvider.GetFirstFileTypeFromExtension(syncLocation.Extension);
                FileImportExportOption fileOption = _fileImportExportOptionProvider.GetByExtensionAndFileType(syncLocation.Extension, fileImportExportTypes);
                syncLocation.FileOption = fileOption;
            }

            return syncLocations;
        }
    }
}
