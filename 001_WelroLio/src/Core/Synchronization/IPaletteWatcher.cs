/*
 * Declares registering and unregistering palettes with a watcher.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Synchronization
{
	public interface IPaletteWatcher
	{
		void RegisterPalette(Palette palette);
		void UnregisterPalette(Palette palette);
	}
}
