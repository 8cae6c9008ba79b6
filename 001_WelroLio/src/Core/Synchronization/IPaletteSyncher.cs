/*
 * Declares syncing a palette, optionally forced, and unsyncing by palette name, with overloads
 * taking explicit SyncLocation lists.
 */
using WelroLio.Core.ColorObjects;
using System.Collections.Generic;

namespace WelroLio.Core.Synchronization
{
	public interface IPaletteSyncher
	{
		void Sync(Palette palette);
		void Sync(Palette palette, bool forceSync);
		void SyncToLocations(Palette palette, bool forceSync, IList<SyncLocation> syncLocations);
		void Unsync(string paletteName);
		void UnsyncFromLocations(string paletteName, IList<SyncLocation> syncLocations);
	}
}
