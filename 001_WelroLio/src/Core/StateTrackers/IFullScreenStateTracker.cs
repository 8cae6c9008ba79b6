/*
 * Declares disposable, change-notifying full screen state: a settable mode flag and whether full
 * screen is allowed.
 */
using System;
using System.ComponentModel;

namespace WelroLio.Core.StateTrackers
{
	public interface IFullScreenStateTracker : IDisposable, INotifyPropertyChanged
	{
		bool IsInFullScreenMode { get; set; }
		bool AllowFullScreen { get; }
	}
}
