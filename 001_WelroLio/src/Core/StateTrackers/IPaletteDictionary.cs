using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.StateTrackers
{
	/// <summary>
	/// Resolved through IPaletteStateTracker by default.
	/// </summary>
	[InjectByDefaultUsing(typeof(IPaletteStateTracker))]
	public interface IPaletteDictionary
	{
		/// <summary>
		/// Keyed by object id; guard with ContainsPalette when the id may be absent.
		/// </summary>
		Palette this[string objectId] { get; }
		bool ContainsPalette(string objectId);
	}
}
