/*
 * Exposes the sync locations used for app discovery and adds the default sync locations to the
 * options.
 */
using System.Collections.Generic;
using WelroLio.Core.Config;
using WelroLio.Core.Synchronization;

namespace WelroLio.Core.Config
{
    public interface IAppDiscoverer
    {
        List<SyncLocation> AppDiscoverySpecs { get; }
        void AddDefaultSyncLocationsToOptions();
    }
}
