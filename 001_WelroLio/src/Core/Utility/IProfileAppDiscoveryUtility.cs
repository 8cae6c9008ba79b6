/*
 * Exposes the discovered profile apps as a list of IProfileApp.
 */
using WelroLio.Core.ItemObjects;
using System.Collections.Generic;

namespace WelroLio.Core.Utility
{
	public interface IProfileAppDiscoveryUtility
	{
		IList<IProfileApp> ProfileApps { get; }
	}
}
