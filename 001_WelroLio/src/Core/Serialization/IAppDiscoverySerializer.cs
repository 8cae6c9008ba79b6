/*
 * Declares writing and reading back a list of SyncLocation entries as app discovery specs.
 */
using System.Collections.Generic;
using WelroLio.Core.Synchronization;

namespace WelroLio.Core.Serialization
{
	public interface IAppDiscoverySerializer
	{
		void WriteAppDiscoverySpecs(List<SyncLocation> appDiscoverySpecs);
		List<SyncLocation> ReadAppDiscoverySpecs();
	}
}
