/*
 * Collects the application's dialog entry points: generic creation of a view or dialog for any
 * view-referencing model, plus specific dialogs for about, input, prompts, image import, color
 * editing, new palettes, exports and errors. It also inherits the delta E tolerance dialog member.
 */
using System;
using System.Windows;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.UI.Dialogs;
using WelroLio.UI.Models;

namespace WelroLio.UI.Core
{
    public interface IAppDialogShower : IEditDeltaEToleranceDialogShower
    {
        /// <summary>
        /// The optional callback receives the model of type T so the caller can initialize it; this
        /// variant returns nothing, while the dialog variant returns the nullable dialog result.
        /// </summary>
        void CreateAndShowViewFor<T>(System.Action<T> modelInitAction = null) where T : IViewReferencingModel;
        bool? CreateAndShowDialogFor<T>(System.Action<T> modelInitAction = null) where T : IViewReferencingModel;
        void SetWindowIconAndOwner(IWindow view);

        void ShowAboutDialog();
        /// <summary>
        /// The entered text comes back through the out parameter, and the nullable return carries
        /// the dialog's result.
        /// </summary>
        bool? ShowInputDialog(string caption, string prompt, string defaultText, out string text);
        bool? ShowPromptDialog(string caption, string prompt, string button1Text, string button2Text, bool button2ShouldBeDefault = false);
        /// <summary>
        /// Reports through an out parameter whether the do-not-show-again option was selected; the
        /// owner window may be left null.
        /// </summary>
        bool? ShowDoNotRemindMeDialog(string caption, string prompt, bool allowToCancel, string checkBoxText, bool isCheckBoxChecked, out bool isDoNotShowAgainOptionSelected, Window ownerWindow = null);

        bool? ShowImportingImagesDialog(IItemImporter itemImporter);
        void ShowEditColorDialog(IEditColorViewModel editColorViewModel);
        /// <summary>
        /// Returns settings for the palette to create, given the target container path and the root
        /// container path.
        /// </summary>
        INewPaletteSettings ShowNewPaletteDialog(string containerFullPath, string rootContainerPath, bool allowEditingPaletteName, string defaultPaletteName);
        void ShowExportPaletteDialog(IPaletteExportViewModel paletteExportViewModel);
        IPaletteExportStyleGuideViewModel ShowExportPaletteStyleGuideView(Palette palette);
        void ShowErrorDialog(Window window, Exception ex);
    }
}
