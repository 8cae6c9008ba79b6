/*
 * Combines the default and selected tolerance providers with a change-notifying tolerance list.
 * Tolerances is a read-only collection, so changes go through the add, update and remove methods;
 * SelectedEditTolerance is kept apart from SelectedTolerance, and the remove method takes no
 * argument.
 */
using WelroLio.Core.ColorObjects;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace WelroLio.Core.StateTrackers
{
	public interface IDeltaEToleranceTracker : IDefaultDeltaEToleranceProvider, ISelectedDeltaEToleranceProvider, INotifyPropertyChanged
	{
		ReadOnlyObservableCollection<DeltaETolerance> Tolerances { get; }
		/// <summary>
		/// Redeclares the provider's get-only SelectedTolerance with a setter added.
		/// </summary>
		DeltaETolerance SelectedTolerance { get; set; }
		DeltaETolerance SelectedEditTolerance { get; set; }
		bool AllowToleranceEdit { get; }
		bool AllowToleranceRemoval { get; }

		void AddTolerance(DeltaETolerance tolerance);
		void AddTolerances(IEnumerable<DeltaETolerance> items);
		void RemoveSelectedEditTolerance();
		void UpdateTolerance(DeltaETolerance oldTolerance, DeltaETolerance newTolerance);
		IList<DeltaECalculations> DeltaECalculationsList { get; }
	}
}
