/*
 * Adds sync locations for applications found on this machine to the options. Spec entries are read
 * once from the discovery serializer, and each directory is resolved to a full path on the
 * application's drive. Only directories that exist become SyncLocations. After the loop,
 * RunAppDiscoveryOnStartup is cleared and the options are saved, so discovery is not repeated.
 */
using System.Collections.Generic;
using System.Reflection;
using log4net;
using WelroLio.Core.Bridging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Serialization;
using WelroLio.Core.Synchronization;
using WelroLio.Core.Utility;
using StructureMap;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Discovers apps on the system that are eligible for DigitalBridge communciation
    /// </summary>
    [InjectedSingleton]
    public class AppDiscoverer : IAppDiscoverer
    {
        private readonly IOptionsModel _optionsModel;
        private readonly IFileUtility _fileUtility;
        private readonly IAppDiscoverySerializer _appDiscoverySerializer;
        private List<SyncLocation> _appDiscoverySpecs;

        public AppDiscoverer(IOptionsModel optionsModel, IFileUtility fileUtility, IAppDiscoverySerializer appDiscoverySerializer)
        {
            _optionsModel = optionsModel;
            _fileUtility = fileUtility;
            _appDiscoverySerializer = appDiscoverySerializer;
        }

        public List<SyncLocation> AppDiscoverySpecs
        {
            get
            {
                // Cached after the first read; a null result is not cached, so each later access
                // asks the serializer again.
                return _appDiscoverySpecs ?? (_appDiscoverySpecs = _appDiscoverySerializer.ReadAppDiscoverySpecs());
            }
        }

        public void AddDefaultSyncLocationsToOptions()
        {
            var appDiscoverySpecs = AppDiscoverySpecs;
            if (appDiscoverySpecs == null)
            {
                if (IsLogErrorEnabled)
                {
                    Log.Error("Missing application discovery specs, cannot proceed with discovery");
                }

                // Returning here leaves RunAppDiscoveryOnStartup unchanged, so discovery is tried
                // again on the next startup.
                return;
            }

            foreach (var appSyncLocation in appDiscoverySpecs)
            {
                var fullPath = _fileUtility.GetFullPathOnSameDriveAsApp(appSyncLocation.Directory);
                if (_fileUtility.DirectoryExists(fullPath))
                {
                    var syncLocation = new SyncLocation(fullPath, appSyncLocation.FileOption);
                    _optionsModel.SyncLocations.Add(syncLocation);
                }
            }

            _optionsModel.RunAppDiscoveryOnStartup = false;
            _optionsModel.Save();
        }

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Read once during static initialisation. It must stay declared after Log, because static
        /// fields initialise in textual order.
        /// </summary>
        private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;
    }
}
