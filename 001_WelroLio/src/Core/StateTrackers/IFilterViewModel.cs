/*
 * Declares a filter panel view model: property filters plus a color text filter, panel visibility
 * and expansion flags, Apply and ResetAndClose each offered as a method, a command and a matching
 * event, and the filtered tree of container items with a flag for an applied filter.
 */
using System;
using WelroLio.Core.Filter;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using WelroLio.Core.ItemObjects;

namespace WelroLio.Core.StateTrackers
{
	public interface IFilterViewModel : INotifyPropertyChanged, IDisposable
	{
		event Action ApplyExecuted;
		event Action ResetAndCloseExecuted;

		bool IsContainerStructureRetained { get; set; }

		bool IsFilterPanelVisible { get; set; }
		bool IsFilterPanelNotVisible { get; }
		bool IsFilterPanelExpanded { get; set; }

		List<IPropertyFilter> Filters { get; }
		IPropertyFilter ColorTextFilter { get; }

		void Apply();
		ICommand ApplyCommand { get; }
		void ResetAndClose();
		ICommand ResetAndCloseCommand { get; }

		ObservableCollection<ContainerItem> FilteredRootItems { get; }
		bool HasFilterApplied { get; }
	}
}
