/*
 * Combines illuminant selection and key lookup with a change-notifying illuminant list.
 * Illuminants is a read-only collection, so edits go through the add, remove and update methods;
 * UpdateIlluminant returns a bool, and FindIlluminant searches by illuminant type and observer.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.StateTrackers
{
	public interface IIlluminantStateTracker : ISelectedIlluminantProvider, IIlluminantDictionary, INotifyPropertyChanged, System.IDisposable
	{
		IlluminantColor SelectedIlluminant { get; set; }
		ReadOnlyObservableCollection<IlluminantColor> Illuminants { get; }

		void AddIlluminant(IlluminantColor illuminant);
		void AddIlluminantRange(IEnumerable<IlluminantColor> illuminants);
		void RemoveIlluminant(IlluminantColor illuminant);
		bool UpdateIlluminant(IlluminantColor oldIlluminantColor, IlluminantColor newIlluminantColor);
		IlluminantColor FindIlluminant(IlluminantTypes illuminantType, ObserverTypes observer);
	}
}
