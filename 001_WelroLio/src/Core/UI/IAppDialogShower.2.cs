/*
 * Declares app dialogs on top of tolerance editing: importing images, editing a color, creating a
 * palette, exporting a palette or its style guide, and showing an error for a window. The new
 * palette dialog returns settings; the import dialog returns a nullable bool.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;
using WelroLio.UI.Dialogs;
using System;
using System.Windows;

namespace WelroLio.Core.UI
{
	public interface IAppDialogShower : IEditDeltaEToleranceDialogShower
	{
		bool? ShowImportingImagesDialog(IItemImporter itemImporter);
		void ShowEditColorDialog(IEditColorViewModel editColorViewModel);

		INewPaletteSettings ShowNewPaletteDialog(string containerFullPath, string rootContainerPath, bool allowEditingPaletteName, string defaultPaletteName);
		void ShowExportPaletteDialog(IPaletteExportViewModel paletteExportViewModel);
		void ShowExportPaletteStyleGuideView(Palette palette);
		void ShowErrorDialog(Window window, Exception exc);
	}
}
