using System;
using System.Windows;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.StateTrackers;
using WelroLio.UI.Dialogs;

namespace WelroLio.Core.UI
{
    /// <summary>
    /// This is an interface used by the DialogShowerBase, which shows an application dialog to the user.
    /// </summary>
    public interface IAppDialogShower
    {
        /// <summary>
        /// Shows the importImages dialog.
        /// </summary>
        /// <param name="itemImporter"></param>
        /// <returns>True if importing was successful; false, if an error occurred; null, if importing was cancelled.</returns>
        bool? ShowImportingImagesDialog(IItemImporter itemImporter);

        /// <summary>
        /// Shows the edit color dialog.
        /// </summary>
        /// <param name="colorPickerViewModel"></param>
        void ShowEditColorDialog(IEditColorViewModel colorPickerViewModel);
        
        /// <summary>
        /// Returns null when the dialog is cancelled or closed without confirming.
        /// </summary>
        INewPaletteSettings ShowNewPaletteDialog(string containerFullPath, string rootContainerPath, bool allowEditingPaletteName, string defaultPaletteName);

        void ShowExportPaletteDialog(IPaletteExportViewModel paletteExportViewModel);

        void ShowExportPaletteStyleGuideView(Palette palette);

        void ShowErrorDialog(Window window, Exception ex);
    }

    public interface IEditDeltaEToleranceDialogShower
    {
        /// <summary>
        /// Returns true only when the user confirms; the tolerance object is edited in place
        /// through data binding.
        /// </summary>
        bool ShowEditDeltaEToleranceDialog(Window ownerWindow, DeltaETolerance deltaETolerance);
    }
}
