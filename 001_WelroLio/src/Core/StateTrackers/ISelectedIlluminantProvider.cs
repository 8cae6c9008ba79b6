/*
 * Declares get-only access to the selected illuminant with change notification; the attribute
 * names IIlluminantStateTracker.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using System.ComponentModel;

namespace WelroLio.Core.StateTrackers
{
	[InjectByDefaultUsing(typeof(IIlluminantStateTracker))]
	public interface ISelectedIlluminantProvider : INotifyPropertyChanged
	{
		IlluminantColor SelectedIlluminant { get; }
	}
}
