/*
 * Declares disposable, change-notifying state for a settable simulation palette and its title.
 */
using WelroLio.Core.ColorObjects;
using System.ComponentModel;

namespace WelroLio.Core.StateTrackers
{
	public interface ISimulationStateTracker : System.IDisposable, INotifyPropertyChanged
	{
		Palette SimulationPalette { get; set; }
		string SimulationPaletteTitle { get; }
	}
}
