/*
 * Opens the application's dialogs, each owned by the main window that GetNewWindowOwner reads
 * through the dispatcher, except the tolerance and error dialogs, which take their owner from the
 * caller. Some dialogs are resolved from the injection container with a view model or importer
 * passed in. Others are created directly, with a model set as their DataContext. Every method
 * opens its dialog through a ShowDialog call.
 */
using System;
using System.Windows;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.UI.Dialogs;

namespace WelroLio.Core.UI
{
    /// <summary>
    /// The is class that shows an application dialog to the user.
    /// </summary>
    [InjectedSingleton]
    public class AppDialogShower : DialogShowerBase, IAppDialogShower, IEditDeltaEToleranceDialogShower
    {
        public AppDialogShower(IDispatcherWrapper dispatcherWrapper)
            : base(dispatcherWrapper)
        {
        }

        public bool? ShowImportingImagesDialog(IItemImporter itemImporter)
        {
            // The importer is handed to the container as the dialog's constructor argument, and
            // the dialog's nullable result is returned as is.
            var dialog = InjectionContainerHolder.GetInstanceWith<ImportProgressDialog, IItemImporter>(itemImporter);
            dialog.Owner = GetNewWindowOwner();
            return dialog.ShowDialog();
        }

        public void ShowEditColorDialog(IEditColorViewModel editColorViewModel)
        {
            var dialog = new EditColorDialog(editColorViewModel)
            {
                Owner = GetNewWindowOwner()
            };
            dialog.ShowDialog();
        }

        public INewPaletteSettings ShowNewPaletteDialog(string containerFullPath, string rootContainerPath, bool allowEditingPaletteName, string defaultPaletteName)
        {
            var model = InjectionContainerHolder.GetInstance<NewPaletteModel>();
            model.RootContainerPath = rootContainerPath;
            model.ContainerFullPath = containerFullPath;
            model.AllowEditingPaletteName = allowEditingPaletteName;
            // An empty or null default name leaves whatever PaletteName the container-built model
            // already holds.
            if (!string.IsNullOrEmpty(defaultPaletteName))
                model.PaletteName = defaultPaletteName;
            var dialog = new NewPaletteDialog
            {
                Owner = GetNewWindowOwner(),
                DataContext = model
            };
            dialog.ShowDialog();
            // Only a true dialog result returns the filled-in model; a false or null result
            // returns null.
            return (dialog.DialogResult.GetValueOrDefault() && dialog.DialogResult.HasValue) ? model : null;
        }

        public void ShowExportPaletteDialog(IPaletteExportViewModel paletteExportViewModel)
        {
            var dialog = InjectionContainerHolder.GetInstanceWith<PaletteExportDialog, IPaletteExportViewModel>(paletteExportViewModel);
            dialog.Owner = GetNewWindowOwner();
            dialog.ShowDialog();
        }

        public void ShowExportPaletteStyleGuideView(Palette palette)
        {
            var view = InjectionContainerHolder.GetInstance<IPaletteExportStyleGuideView>();
            view.Owner = GetNewWindowOwner();
            var vm = (IPaletteExportStyleGuideViewModel)view.DataContext;
            // The palette must be set on the view's own view model before ShowDialog, because that
            // call does not return until the view closes.
            vm.Palette = palette;
            view.ShowDialog();
        }

        public bool ShowEditDeltaEToleranceDialog(Window ownerWindow, DeltaETolerance deltaETolerance)
        {
            var dialog = new EditDeltaEToleranceDialog
            {
                DataContext = deltaETolerance,
                Owner = ownerWindow
            };
            // A null result counts as false, and the && stops before DialogResult.Value is read
            // unless ShowDialog returned true.
            return dialog.ShowDialog().GetValueOrDefault() && dialog.DialogResult.Value;
        }

        public void ShowErrorDialog(Window window, Exception ex)
        {
            var errorDialog = new ErrorDialog();
            if (window != null)
            {
                // Any exception from assigning the owner is swallowed, so the error dialog is
                // still shown, just without an owner.
                try
                {
                    errorDialog.Owner = window;
                }
                catch
                {
                }
            }
            errorDialog.ShowDialog(ex);
        }
    }
}
