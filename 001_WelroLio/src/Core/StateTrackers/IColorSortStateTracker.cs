/*
 * Declares change-notifying color sort state: the list of sort orders, a settable current order
 * and whether sorting is enabled.
 */
using WelroLio.Core.ColorObjects;
using System.Collections.Generic;
using System.ComponentModel;

namespace WelroLio.Core.StateTrackers
{
	public interface IColorSortStateTracker : INotifyPropertyChanged
	{
		List<ColorSortOrder> SortOrderList { get; }
		bool IsSortingEnabled { get; }

		ColorSortOrder CurrentSortOrder { get; set; }
	}
}
