/*
 * Declares disposable, change-notifying bridge state: an observable list of bridge target items, a
 * settable current one, and flags for bridging being available and enabled.
 */
using WelroLio.Core.ColorObjects;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace WelroLio.Core.StateTrackers
{
	public interface IBridgeStateTracker : INotifyPropertyChanged, System.IDisposable
	{
		ObservableCollection<INamedBridgeItem> BridgeToItems { get; }
		bool IsBridgingEnabled { get; }
		bool IsBridgingAvailable { get; }
		INamedBridgeItem CurrentBridgeToItem { get; set; }
	}
}
