/*
 * Declares browsing state for the item tree: all root containers plus six named roots, a settable
 * current item with derived title, sub-item count and row flag, top-level palette items, image
 * wrappers, search and filter results, and visibility flags, with change notification and
 * disposal.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ItemObjects;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace WelroLio.Core.StateTrackers
{
	public interface IItemStateTracker : INotifyPropertyChanged, System.IDisposable
	{
		ContainerItem[] AllRootItems { get; }

		ContainerItem SystemPalettesRootItem { get; }
		ContainerItem BridgePalettesRootItem { get; }
		ContainerItem DevicePalettesRootItem { get; }
		ContainerItem ResourcePalettesRootItem { get; }
		ContainerItem UserPalettesRootItem { get; }
		ContainerItem FilterResultsRootItem { get; }
		
		/// <summary>
		/// Settable, while the three members after it are get-only, so selection enters here.
		/// </summary>
		IItem CurrentItem { get; set; }
		string CurrentItemBasedTitle { get; }
		/// <summary>
		/// Typed as a string, not a number.
		/// </summary>
		string CurrentSubItemCount { get; }
		bool LimitCurrentContainerToOneRow { get; }
		
		bool HasTopLevelPaletteItems { get; }
		bool HasSelectedItem { get; }
		bool HasSelectedPaletteItem { get; }
		
		List<PaletteItem> TopLevelPaletteItems { get; }
		/// <summary>
		/// Settable, while the top-level item list above it is get-only.
		/// </summary>
		Palette TopLevelPalette { get; set; }
		bool ShowTopLevelPaletteItems { get; }

		ImageItemWrapper CurrentImageItemWrapper { get; }
		void RemoveImageItemWrapper(IItem item);
		bool IsShowingImages { get; }

		/// <summary>
		/// SearchResults and IsLoadingSearchResults are settable; the two Selected flags between
		/// them are get-only.
		/// </summary>
		ObservableCollection<PaletteNamer> SearchResults { get; set; }
		bool AreSearchResultsSelected { get; }
		bool AreFilterResultsSelected { get; }
		bool IsLoadingSearchResults { get; set; }
		bool IsColorInfoVisible { get; }
		bool IsSimpleItemLaunchPanelHidden { get; }

		void NotifyColorChanged();
	}
}
