/*
 * Drives the palette export options dialog. Configure shows the chosen file format's description
 * and sets whether several color-space items may be selected. It also publishes the items and
 * hooks their selection events. Each selection change makes the command handler re-evaluate the
 * Continue command, which is enabled only while the generator reports at least one selected item.
 * Continue closes the view with a true dialog result. Configure should run before the view is
 * shown, so that PaletteExportItems holds items when CanContinue queries them.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;
using WelroLio.Core.ItemObjects;
using WelroLio.Properties;
using WelroLio.UI.Core;
using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
    public class PaletteExportOptionsViewModel : ViewReferencingModel<IPaletteExportOptionsView>, IPaletteExportOptionsViewModel
    {
        private readonly ICommandHandler _commandHandler;
        private readonly IPaletteExportSelectableItemGenerator _paletteExportSelectableItemGenerator;
        private string _fileTypeDescription;
        private ICommand _continueCommand;

        public PaletteExportOptionsViewModel(IPaletteExportOptionsView view, ICommandHandler commandHandler, IPaletteExportSelectableItemGenerator paletteExportSelectableItemGenerator)
            : base(view)
        {
            _commandHandler = commandHandler;
            _paletteExportSelectableItemGenerator = paletteExportSelectableItemGenerator;

            View.Title = Resources.PaletteExportOptionsViewModel_Title;
        }

        public void Configure(IPalette palette, FileImportExportOption fileOption, IList<IPaletteExportColorSpaceSelectableItem> selectableItems)
        {
            FileTypeDescription = fileOption.Description;
            View.IsMultipleItemSelectionAllowed = fileOption.SupportsMultipleColorSpaces;

            foreach (var selectableItem in selectableItems)
            {
                // The handler is attached before the items are published, so any later selection
                // change refreshes whether Continue is enabled. It is never detached here.
                selectableItem.SelectionChanged += OnColorSpaceItemSelectionChanged;
            }

            PaletteExportItems = selectableItems;
            // The setter is private and auto-implemented, so the change notification is raised by
            // hand.
            NotifyPropertyChanged("PaletteExportItems");
        }

        private void OnColorSpaceItemSelectionChanged(ISelectable selectableItem)
        {
            _commandHandler.RaiseCanExecuteChanged(ContinueCommand);
        }

        public string FileTypeDescription
        {
            get { return _fileTypeDescription; }
            set
            {
                _fileTypeDescription = value;
                NotifyPropertyChanged("FileTypeDescription");
            }
        }

        public IList<IPaletteExportColorSpaceSelectableItem> PaletteExportItems { get; private set; }

        public ICommand ContinueCommand
        {
            // The command is created lazily and cached, so the same instance is passed to
            // RaiseCanExecuteChanged.
            get { return _continueCommand ?? (_continueCommand = _commandHandler.CreateCommand(Continue, CanContinue)); }
        }

        private bool CanContinue(object arg)
        {
            // For example, with three items and none selected, the count is 0 and Continue stays
            // disabled.
            var selectedItems = _paletteExportSelectableItemGenerator.GetSelectedItems(PaletteExportItems);
            return selectedItems.Count > 0;
        }

        private void Continue(object arg)
        {
            // A true DialogResult tells the caller that the user accepted the selected items.
            View.DialogResult = true;
            View.Close();
        }
    }
}
