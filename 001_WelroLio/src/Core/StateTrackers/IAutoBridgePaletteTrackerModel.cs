/*
 * Exposes whether there is a palette to auto-bridge, and that palette.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.StateTrackers
{
	public interface IAutoBridgePaletteTrackerModel
	{
		bool HasPaletteToAutoBridge { get; }
		Palette PaletteToAutoBridge { get; }
	}
}
