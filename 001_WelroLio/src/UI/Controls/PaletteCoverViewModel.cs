/*
 * Drives the palette cover area: it shows the selected palette's horizontal cover image, renames
 * user-created palettes when the name is double-clicked, and opens or closes an image color picker
 * popup when the cover is clicked. View events and event aggregator messages are wired once, from
 * the constructor. The selection model, model context and UI state come from the base class. Each
 * time this view model opens a popup it publishes a ViewModelShowingPopup message. It closes its
 * own picker when another view model in the same model context publishes one, when a modal dialog
 * shows, when the app is asked to quit, or when the app loses focus.
 */
using System;
using System.Windows.Input;
using System.Windows.Media;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Events;
using WelroLio.Core.Models;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.Utility;

using WelroLio.UI.Core;
using WelroLio.UI.Models;

using WelroLio.Properties;

namespace WelroLio.UI.Controls
{
    /// <summary>
    /// ViewModel for the PaletteCoverView
    /// </summary>
    public class PaletteCoverViewModel : PaletteSelectionTrackingViewModelBase<IPaletteCoverView>, IPaletteCoverViewModel
    {
        #region Fields

        private readonly IAppDialogShower _appDialogShower;
        private readonly IEventAggregatorWrapper _eventAggregator;
        private readonly IPaletteCoverGenerator _paletteCoverGenerator;
        private readonly ICommandHandler _commandHandler;
        private readonly IImageColorPickerViewModel _imageColorPickerViewModel;
        private bool _isImageColorExtractionActive;
        private string _imageColorExtractionTitle;

        #endregion Fields

        #region Construction

        public PaletteCoverViewModel(
            IPaletteCoverView view,
            IModelContextListModel modelContextListModel,
            IAppDialogShower appDialogShower,
            IEventAggregatorWrapper eventAggregator,
            IPaletteCoverGenerator paletteCoverGenerator,
            IViewModelBehaviorHelper viewModelBehaviorHelper,
            ICommandHandler commandHandler,
            IImageColorPickerViewModel imageColorPickerViewModel)
            : base(view, modelContextListModel)
        {
            // Dependencies are stored before RegisterListeners runs, so they are set before any
            // view event or message handler can use them.
            _appDialogShower = appDialogShower;
            _eventAggregator = eventAggregator;
            _paletteCoverGenerator = paletteCoverGenerator;
            _commandHandler = commandHandler;
            _imageColorPickerViewModel = imageColorPickerViewModel;

            RegisterListeners(viewModelBehaviorHelper);
        }

        private void RegisterListeners(IViewModelBehaviorHelper viewModelBehaviorHelper)
        {
            // UI TO VIEWMODEL

            View.CoverNameDoubleClicked += OnViewCoverNameDoubleClicked;
            View.CoverImageClicked += OnViewCoverImageClicked;

            // VIEWMODEL TO VIEWMODEL

            _eventAggregator.Subscribe<PaletteHorizontalCoverChangedEventPayload>(OnPaletteHorizontalCoverChanged);
            _eventAggregator.Subscribe<PaletteRenamedEventPayload>(OnPaletteRenamed);
            _eventAggregator.Subscribe<ViewModelShowingPopupEventPayload>(OnViewModelShowingPopup);
            // A modal dialog or a quit request closes the picker popup, whatever the model
            // context.
            _eventAggregator.Subscribe<ShowingModalDialogEventPayload>(e =>
            {
                IsImageColorExtractionActive = false;
            });
            _eventAggregator.Subscribe<AppQuitRequestedEventPayload>(e =>
            {
                IsImageColorExtractionActive = false;
            });
            _eventAggregator.Subscribe<AppFocusChangedEventPayload>(OnAppFocusChanged);

            // HELPERS

            viewModelBehaviorHelper.DisableOnColorLoad(this, showByDefault: true);
        }

        #endregion Construction

        #region Event Handlers

        private void OnViewCoverNameDoubleClicked()
        {
            // Renaming requires a selected palette and an enabled UI.
            if (!_paletteSelectionModel.HasSelectedPalette || !IsUIEnabled)
                return;

            IPalette palette = _paletteSelectionModel.SelectedPalette;

            // Only user-created palettes can be renamed; for any other palette the double-click is
            // ignored.
            if (!palette.IsUserCreatedUserPalette)
            {
                // not a user palette
                return;
            }

            RenamePalette(palette);
        }

        private void RenamePalette(IPalette palette)
        {
            // Publishing the popup message first makes other view models in this model context
            // close their popups. The picker must still be closed explicitly, because
            // OnViewModelShowingPopup ignores messages sent by this instance.
            PublishViewModelShowingPopupEvent();
            CloseImageColorExtraction();

            string newName;

            bool? showDialogResult = _appDialogShower.ShowInputDialog(
                Resources.PaletteCoverViewModel_Title,
                Resources.PaletteCoverViewModel_Prompt, 
                palette.Name,
                out newName);

            // A null dialog result counts as cancelled. An unchanged name does nothing either, so
            // no rename or save message is published.
            if (showDialogResult ?? false)
            {
                if (palette.Name != newName)
                {
                    // The palette's lock is held across both steps, so code that locks the same
                    // palette sees the new name and the regenerated cover together, never one
                    // without the other.
                    lock (palette)
                    {
                        palette.Name = newName;
                        _paletteCoverGenerator.GenerateAndSetPdfCover(palette, null);
                    }

                    // The rename message is published before the save request; this instance's own
                    // OnPaletteRenamed raises a change notification for the picker title from it.
                    _eventAggregator.Publish(new PaletteRenamedEventPayload(palette));

                    _eventAggregator.Publish(new PaletteSaveRequestedEventPayload(palette));
                }
            }
        }

        private void OnViewCoverImageClicked()
        {
            // Clicking the cover does nothing without a selected palette, or when that palette has
            // no source image; unlike renaming, this does not check IsUIEnabled.
            if (!_paletteSelectionModel.HasSelectedPalette)
            {
                return;
            }

            var selectedPalette = _paletteSelectionModel.SelectedPalette;

            if (!selectedPalette.HasSourceImage)
            {
                return;
            }

            // Only the opening click sets the title and publishes the popup message; the next
            // click just closes the picker. Example: inactive → title set, message published,
            // active; active → inactive.
            if (!IsImageColorExtractionActive)
            {
                ImageColorExtractionTitle = selectedPalette.Name;
                PublishViewModelShowingPopupEvent();
            }

            IsImageColorExtractionActive = !IsImageColorExtractionActive;
        }
        
        private void PublishViewModelShowingPopupEvent()
        {
            _eventAggregator.Publish(new ViewModelShowingPopupEventPayload(ModelContext, this));
        }

        private void OnPaletteHorizontalCoverChanged(PaletteHorizontalCoverChangedEventPayload e)
        {
            // Cover changes on any palette other than the selected one are ignored, because
            // PaletteCoverImage only reads the selected palette.
            if (e.Palette != _paletteSelectionModel.SelectedPalette)
                return;

            // model's palette has changed (1. user renamed palette, 2. operation changed cover image)
            NotifyPropertyChanged(nameof(PaletteCoverImage));
        }

        private void OnPaletteRenamed(PaletteRenamedEventPayload e)
        {
            // Raised for every renamed palette, not only the selected one.
            NotifyPropertyChanged(nameof(ImageColorExtractionTitle));
        }

        #endregion Event Handlers

        #region Properties

        public ImageSource PaletteCoverImage
        {
            get
            {
                // Returns null when nothing is selected, which leaves the bound image empty.
                if (!_paletteSelectionModel.HasSelectedPalette)
                    return null;

                return _paletteSelectionModel.SelectedPalette.HorizontalCoverImage;
            }
        }

        /// <summary>
        /// Base-class override: it refreshes the cover binding and closes the picker, so the picker
        /// does not stay open for the newly selected palette.
        /// </summary>
        protected override void OnPaletteSelected(IPalette palette)
        {
            NotifyPropertyChanged(nameof(PaletteCoverImage));
            CloseImageColorExtraction();
        } 

        #endregion Properties

        #region Commands

        public bool IsImageColorExtractionActive
        {
            get { return _isImageColorExtractionActive; }
            // The setter raises a change notification on every assignment, even when the value
            // does not change.
            private set
            {
                _isImageColorExtractionActive = value;
                NotifyPropertyChanged(nameof(IsImageColorExtractionActive));
            }
        }

        public string ImageColorExtractionTitle
        {
            get { return _imageColorExtractionTitle; }
            private set
            {
                _imageColorExtractionTitle = value;
                NotifyPropertyChanged(nameof(ImageColorExtractionTitle));
            }
        }

        private ICommand _closeImageColorExtractionCommand;
        public ICommand CloseImageColorExtractionCommand
        {
            // The command is created on first access, and that same instance is returned on every
            // later access.
            get { return _closeImageColorExtractionCommand ?? (_closeImageColorExtractionCommand = _commandHandler.CreateCommand(CloseImageColorExtraction)); }
        }

        /// <summary>
        /// The object parameter lets this method be passed to CreateCommand as the command's action
        /// and also be called directly; its value is ignored.
        /// </summary>
        private void CloseImageColorExtraction(object arg = null)
        {
            IsImageColorExtractionActive = false;
        }

        #endregion Commands

        #region Image Color Extraction (Models)

        public IFrameworkElement ImageColorExtractionView
        {
            get { return _imageColorPickerViewModel.BaseView; }
        }

        private void OnViewModelShowingPopup(ViewModelShowingPopupEventPayload e)
        {
            // While this view is hidden, popup messages from other view models are ignored and the
            // picker is left as it is.
            if (!IsUIVisible)
                return;

            // Only a popup from another view model with the same ModelContext closes the picker.
            // This instance's own messages are ignored, which lets OnViewCoverImageClicked open
            // the picker right after publishing.
            if (e.ModelContext == ModelContext && e.ViewModel != this)
            {
                CloseImageColorExtraction();
            }
        }

        private void OnAppFocusChanged(AppFocusChangedEventPayload e)
        {
            // Losing application focus closes an open picker; regaining focus does not reopen it.
            if (IsImageColorExtractionActive && !e.IsFocused)
            {
                IsImageColorExtractionActive = false;
            }
        }

        #endregion Image Color Extraction (Models)
    }
}
