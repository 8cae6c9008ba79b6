/*
 * Declares the window operations for palettes, search results, images and single-instance dialogs,
 * along with bulk closing, color refresh and running a block with the browse windows hidden;
 * BrowsePaletteLauncher implements it.
 */
using System;
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ItemObjects;

namespace WelroLio.Core
{
	public interface IBrowsePaletteLauncher
	{
		void BrowsePalette(Palette palette);
		void BrowseSearchResults(ContainerItem searchContainerItem);
		void ShowOrHideRelations();
		void ShowOrHideColorTags();
		void ShowOrHideColorSimulation();
		void ShowOrHide3DCloud();
		void ShowOrHide3DBook();
		void NotifyColorChanged();
		void CloseAllWindowsBasedOnColors(IList<Color> colors);
		/// <summary>
		/// The one-argument overload makes the windows visible again afterwards.
		/// </summary>
		void HideBrowseWindowsAndExecute(Action block);
		void HideBrowseWindowsAndExecute(Action block, bool restoreToVisible);
		bool IsBrowseAvailable { get; }
		void BrowseImageItem(ImagePaletteItem imagePaletteItem);
	}
}
