/*
 * Declares palette and color selection state: five palette lists grouped by origin, all lists as
 * one sequence, a settable selected palette with its size wrapper, many get-only flags describing
 * that selection, and a settable selected color with a list of selected indexes.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorObjectSupport;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace WelroLio.Core.StateTrackers
{
	public interface IPaletteStateTracker : IPaletteDictionary, INotifyPropertyChanged
	{
		PaletteList SystemPalettes { get; }
		PaletteList BridgePalettes { get; }
		PaletteList DevicePalettes { get; }
		PaletteList ResourcePalettes { get; }
		PaletteList UserPalettes { get; }

		IEnumerable<IList<Palette>> AllPaletteLists { get; }

		Palette Palette { get; set; }
		PaletteSizeWrapper PaletteSizeWrapper { get; }
		bool HasSelectedPalette { get; }
		bool HasSelectedUserPalette { get; }
		bool HasSelectedSystemPalette { get; }
		bool HasSelectedUserPaletteWithColors { get; }
		bool HasSelectedGeneratedBridgePalette { get; }
		bool HasSelectedPaletteWithColors { get; }
		bool HasSelectedPaletteWithEditableColors { get; }
		bool CanAddColorsToSelectedPalette { get; }
		bool HasSelectedModifiablePalette { get; }
		bool HasSelectedExportablePalette { get; }

		void NotifyColorChanged();
		/// <summary>
		/// Takes an object id like the inherited indexer, but is named for system palettes only.
		/// </summary>
		Palette FindSystemPaletteById(string objectId);
		void AddSystemPalette(Palette palette);

		Color Color { get; set; }
		bool HasSelectedColor { get; }
		ObservableCollection<int> SelectedColorIndexes { get; }
		string SelectedColorCountDescription { get; }
	}
}
