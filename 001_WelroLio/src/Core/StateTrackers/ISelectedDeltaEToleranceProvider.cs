/*
 * Declares get-only access to the selected delta E tolerance with change notification; the
 * attribute names IDeltaEToleranceTracker.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using System.ComponentModel;

namespace WelroLio.Core.StateTrackers
{
	[InjectByDefaultUsing(typeof(IDeltaEToleranceTracker))]
	public interface ISelectedDeltaEToleranceProvider : INotifyPropertyChanged
	{
		DeltaETolerance SelectedTolerance { get; }
	}
}
