/*
 * Drives a grid view of the selected palette's colors. It shows a wait state while the palette's
 * colors load, then asks subclasses to build or refresh the grid data. It keeps at most one color
 * popup open and drags selected colors out of the grid. Mouse, scroll, focus and other events all
 * go through SetPopupColor, which records the requested color in InternalPopupColor and then
 * either hides the visible popup or calls OnViewColorPopupHidden directly, so the requested color
 * is shown only from that handler. Grid work is gated by IsUIVisible, IsWaitAnimationVisible and
 * IsColorGridDataGenerated. Dragging from a user-created palette removes the colors first and
 * restores the backup list unless the drop reports Move.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using WelroLio.Core;
using WelroLio.Core.Bridging;
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.Events;
using WelroLio.Core.Filter;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;
using WelroLio.Properties;
using WelroLio.UI.Core;
using WelroLio.UI.DnD;
using WelroLio.UI.Models;

namespace WelroLio.UI.Controls
{
    public abstract class ColorGridViewModelBase<TViewType> : PaletteSelectionTrackingViewModelBase<TViewType>,
        IColorGridViewModelBase
        where TViewType : IColorGridViewBase
    {
        protected readonly IEventAggregatorWrapper _eventAggregator;
        private readonly IColorGridViewOptions _colorGridViewOptions;
        private readonly IDragDataFactory _dragDataFactory;
        protected readonly ILogger _logger;

        protected IPaletteFilterModel _paletteFilterModel;
        /// <summary>
        /// Set by every SetPopupColor call so the rest of the same click sequence (the mouse-up and
        /// any mouse-down with clickCount above 1) is ignored; only a new single click clears it.
        /// </summary>
        private bool _isMouseOperationProcessed;
        /// <summary>
        /// True from the moment SetPopupColor records a new color until OnViewColorPopupHidden acts
        /// on it; the scroll handler uses it to skip work while a popup is still pending.
        /// </summary>
        private bool _isWaitingToShowColorPopup;
        /// <summary>
        /// Backing field for PopupColor, the color the popup is actually bound to, which can lag
        /// behind the requested InternalPopupColor.
        /// </summary>
        private IColor _popupColor;
        private bool _isWaitAnimationVisible;
        private string _waitStatusText;
        private ICommand _doneCommand;

        protected ColorGridViewModelBase(TViewType view, IModelContextListModel modelContextListModel, IEventAggregatorWrapper eventAggregator, IColorGridViewOptions colorGridViewOptions,
            IInjectionContainer injectionContainer, IViewModelBehaviorHelper viewModelBehaviorHelper, IDragDataFactory dragDataFactory, ILogger logger)
            : base(view, modelContextListModel)
        {
            _eventAggregator = eventAggregator;
            _colorGridViewOptions = colorGridViewOptions;
            _dragDataFactory = dragDataFactory;
            _logger = logger;

            // When false, SetPopupColor returns before touching any popup state, but it still
            // marks the current mouse operation as handled.
            CanDisplayColorPopup = true;

            IsUIEnabled = true;
            IsUIVisible = true;

            RegisterListeners(injectionContainer, viewModelBehaviorHelper);
        }

        private void RegisterListeners(IInjectionContainer injectionContainer, IViewModelBehaviorHelper viewModelBehaviorHelper)
        {
            View.ColorMouseDown += ViewOnColorMouseDown;
            View.ColorMouseUp += ViewOnColorMouseUp;
            View.ColorListScrolled += OnViewColorListScrolled;
            View.ColorPopupHidden += OnViewColorPopupHidden;
            View.ColorPopupDataContextReset += OnViewColorPopupDataContextReset;
            View.EmptySpaceClicked += OnViewEmptySpaceClicked;
            View.DragRequested += OnViewDragRequested;
            View.Loaded += OnViewLoaded;

            // ColorsBridgedEventPayload and ColorsCheckedForDisplayGamutEventPayload are both
            // routed to OnColorsProcessed, so either kind of processing refreshes the grid through
            // RefreshChangedData.
            _eventAggregator.Subscribe<ViewModelShowingPopupEventPayload>(OnViewModelShowingPopup);
            _eventAggregator.Subscribe<ShowingModalDialogEventPayload>(OnShowingModalDialog);
            _eventAggregator.Subscribe<AppQuitRequestedEventPayload>(OnAppQuitRequested);
            _eventAggregator.Subscribe<AppFocusChangedEventPayload>(OnAppFocusChanged);
            _eventAggregator.Subscribe<ColorsBridgedEventPayload>(OnColorsProcessed);
            _eventAggregator.Subscribe<PaletteColorsLoadStatusChangedEventPayload>(OnPaletteColorsLoadStatusChanged);
            _eventAggregator.Subscribe<FilterAppliedInContextEventPayload>(OnFilterAppliedInContext);
            _eventAggregator.Subscribe<FilterResetInContextEventPayload>(OnFilterResetInContext);
            _eventAggregator.Subscribe<ColorsCheckedForDisplayGamutEventPayload>(OnColorsProcessed);
            _eventAggregator.Subscribe<PaletteStatusChangedEventPayload>(OnPaletteStatusChanged);

            // Saving options changes what four bound properties return, so the handler re-raises
            // their change notifications.
            _colorGridViewOptions.OptionsSaved += ColorGridViewOptionsOnOptionsSaved;

            // The drag manager is resolved for this view, and its Supports flags are set before
            // RegisterDragEventListeners attaches handlers to it.
            var dragEventManager = injectionContainer.GetInstance<IDragEventManager, IFrameworkElement>(View);
            dragEventManager.SupportsColorDrag = true;
            dragEventManager.SupportsFileDrag = true;
            dragEventManager.SupportsExtractedColorDrag = true;

            RegisterDragEventListeners(dragEventManager);

            viewModelBehaviorHelper.DisableOnFilterApplied(this, false);
        }

        #region Palette and ModelContext

        /// <summary>
        /// The filter model is cached from the new context; it stays null until the first context
        /// is set, and OnFilterResetInContext reads it.
        /// </summary>
        protected override void OnModelContextChanged()
        {
            base.OnModelContextChanged();

            _paletteFilterModel = ModelContext.PaletteFilterModel;
        }

        #endregion

        #region View event listeners

        /// <summary>
        /// A palette chosen before the view finished loading is replayed here so the grid gets
        /// built once the view exists.
        /// </summary>
        private void OnViewLoaded(object sender, RoutedEventArgs e)
        {
            if (_paletteSelectionModel.HasSelectedPalette)
            {
                OnPaletteSelected(_paletteSelectionModel.SelectedPalette);
            }
        }

        /// <summary>
        /// Called from the constructor, so an override runs before the derived constructor body and
        /// cannot rely on fields that body assigns; overrides should call base to keep drag-enter
        /// closing the popup.
        /// </summary>
        protected virtual void RegisterDragEventListeners(IDragEventManager dragEventManager)
        {
            dragEventManager.ProcessingDragEnter += ProgressDragEnter;
        }

        /// <summary>
        /// Detaches the view and options handlers attached in RegisterListeners before the base
        /// disposal runs.
        /// </summary>
        protected override void OnDispose()
        {
            View.ColorMouseDown -= ViewOnColorMouseDown;
            View.ColorMouseUp -= ViewOnColorMouseUp;
            View.ColorListScrolled -= OnViewColorListScrolled;
            View.ColorPopupHidden -= OnViewColorPopupHidden;
            View.ColorPopupDataContextReset -= OnViewColorPopupDataContextReset;
            View.EmptySpaceClicked -= OnViewEmptySpaceClicked;
            View.DragRequested -= OnViewDragRequested;

            _colorGridViewOptions.OptionsSaved -= ColorGridViewOptionsOnOptionsSaved;

            base.OnDispose();
        }

        /// <summary>
        /// With no popup, a single click only records LastSelectedColor, and the second mouse-down
        /// of a double click (clickCount 2) opens the popup. With a popup open for A, pressing B
        /// switches to B at once, while pressing A does nothing here and the matching mouse-up
        /// closes it.
        /// </summary>
        private void ViewOnColorMouseDown(IColor color, int clickCount)
        {
            if (clickCount == 1)
            {
                _isMouseOperationProcessed = false;
            }

            if (_isMouseOperationProcessed)
            {
                return;
            }

            LastSelectedColor = color;

            if ((InternalPopupColor == null && clickCount == 2) || (InternalPopupColor != null && InternalPopupColor != color))
            {
                SetPopupColor(color);
            }
        }

        /// <summary>
        /// Closes the popup when the button is released over the color the popup was requested for,
        /// unless this click already changed the popup.
        /// </summary>
        private void ViewOnColorMouseUp(IColor color)
        {
            if (_isMouseOperationProcessed)
            {
                return;
            }

            if (InternalPopupColor == color)
            {
                SetNoPopupColor();
            }
        }
        
        /// <summary>
        /// Toggles by default, so SetPopupColor(A) while A is requested clears the request, and
        /// SetPopupColor(A, false) keeps A. Passing null always clears.
        /// </summary>
        protected void SetPopupColor(IColor color, bool closeOnSameColorClicked = true)
        {
            _isMouseOperationProcessed = true;

            if (!CanDisplayColorPopup)
            {
                return;
            }

            // Worked example: InternalPopupColor is A. Calling with A and the default flag gives
            // null, calling with B gives B, and calling with A and false keeps A.
            InternalPopupColor = color == null || (closeOnSameColorClicked && InternalPopupColor == color) ? null : color;
            _isWaitingToShowColorPopup = InternalPopupColor != null;

            if (_isWaitingToShowColorPopup)
            {
                // Tells other grids in the same model context to close their popups, so only one
                // popup per context stays open.
                _eventAggregator.Publish(new ViewModelShowingPopupEventPayload(ModelContext, this));
            }

            // Both branches end in OnViewColorPopupHidden: directly when nothing is shown, or
            // through the view's ColorPopupHidden event, which is subscribed to that handler,
            // after hiding.
            if (View.IsColorPopupVisible)
            {
                View.HideColorPopup();
            }
            else
            {
                OnViewColorPopupHidden();
            }
        }

        /// <summary>
        /// Reconciles the shown color with the requested one. No request clears PopupColor. A
        /// request equal to the shown color only clears PopupColor. A new request is shown only if
        /// its control is visible in the grid; otherwise the request is dropped.
        /// </summary>
        private void OnViewColorPopupHidden()
        {
            if (InternalPopupColor == null)
            {
                PopupColor = null;
                return;
            }

            if (PopupColor == InternalPopupColor)
            {
                PopupColor = null;
                return;
            }

            _isWaitingToShowColorPopup = false;
            // The result is a nullable bool, and both false and null (unknown) are treated as not
            // visible.
            var isControlVisible = View.IsControlVisibleForColor(InternalPopupColor);

            if (isControlVisible != true)
            {
                InternalPopupColor = null;
                View.HideColorPopup();
            }
            else
            {
                PopupColor = InternalPopupColor;
                View.ShowColorPopup(PopupColor);
            }
        }

        /// <summary>
        /// A reset data context invalidates the popup binding, so it goes through the same
        /// reconciliation as a hide.
        /// </summary>
        private void OnViewColorPopupDataContextReset()
        {
            OnViewColorPopupHidden();
        }

        /// <summary>
        /// On scroll, nothing happens while a popup is pending or the control's visibility is
        /// unknown, unless a popup is on screen. A still-visible requested color is re-requested
        /// without toggling it off; any other case closes the popup.
        /// </summary>
        private void OnViewColorListScrolled()
        {
            var isControlVisible = View.IsControlVisibleForColor(InternalPopupColor);

            if (_isWaitingToShowColorPopup || !isControlVisible.HasValue)
            {
                if (!View.IsColorPopupVisible)
                {
                    return;
                }
            }

            if (InternalPopupColor != null && isControlVisible == true)
            {
                SetPopupColor(InternalPopupColor, false);
                return;
            }

            SetNoPopupColor();
        }

        /// <summary>
        /// Subclasses may widen what a click on empty space does; by default it only closes the
        /// popup.
        /// </summary>
        protected virtual void OnViewEmptySpaceClicked()
        {
            SetNoPopupColor();
        }

        /// <summary>
        /// Besides clearing both popup colors, this marks the current mouse operation as handled,
        /// like any SetPopupColor call.
        /// </summary>
        protected void SetNoPopupColor()
        {
            SetPopupColor(null);
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Hidden grids ignore the event. The sender is excluded, so the view model that is opening
        /// a popup does not close its own.
        /// </summary>
        private void OnViewModelShowingPopup(ViewModelShowingPopupEventPayload e)
        {
            if (!IsUIVisible)
            {
                return;
            }

            if (e.ModelContext == ModelContext && e.ViewModel != this)
            {
                SetNoPopupColor();
            }
        }

        private void OnShowingModalDialog(ShowingModalDialogEventPayload e)
        {
            HidePopupIfVisible();
        }

        private void OnAppQuitRequested(AppQuitRequestedEventPayload e)
        {
            HidePopupIfVisible();
        }

        /// <summary>
        /// Hidden grids are skipped because they do not show a popup for the current palette.
        /// </summary>
        private void HidePopupIfVisible()
        {
            if (!IsUIVisible)
            {
                return;
            }

            SetNoPopupColor();
        }

        /// <summary>
        /// The generated flag is cleared first, even when the grid hides itself, so stale data is
        /// never refreshed. A visible grid closes its popup and re-notifies PopupPalette, whose
        /// getter reads the new selection. It then resets the scroll and either shows the wait
        /// state or builds data, depending on load status.
        /// </summary>
        protected override void OnPaletteSelected(IPalette palette)
        {
            IsColorGridDataGenerated = false;

            IsUIVisible = ShouldUIBeVisibleForPalette(palette);
            if (!IsUIVisible)
            {
                return;
            }

            SetNoPopupColor();
            
            NotifyPropertyChanged("PopupPalette");

            View.ResetScrollPosition();

            ProcessPaletteColorsLoadStatusChanged(palette);
        }

        /// <summary>
        /// Decides per palette whether this grid shows at all; the result is stored in IsUIVisible
        /// on every selection and status change.
        /// </summary>
        protected abstract bool ShouldUIBeVisibleForPalette(IPalette palette);

        /// <summary>
        /// A status change on the selected palette rebuilds the grid at once, without checking the
        /// colors' load status.
        /// </summary>
        private void OnPaletteStatusChanged(PaletteStatusChangedEventPayload e)
        {
            if (!_paletteSelectionModel.HasSelectedPalette)
            {
                return;
            }

            if (e.Palette != null && e.Palette == _paletteSelectionModel.SelectedPalette)
            {
                IsUIVisible = ShouldUIBeVisibleForPalette(e.Palette);
                if (!IsUIVisible)
                {
                    return;
                }

                GenerateColorGridData();
            }
        }
        
        /// <summary>
        /// Only status changes for the currently selected palette matter; changes for other
        /// palettes are ignored.
        /// </summary>
        private void OnPaletteColorsLoadStatusChanged(PaletteColorsLoadStatusChangedEventPayload e)
        {
            var palette = e.Palette;
            if (palette != _paletteSelectionModel.SelectedPalette)
            {
                return;
            }

            IsUIVisible = ShouldUIBeVisibleForPalette(palette);
            if (!IsUIVisible)
            {
                _logger.DebugFormat("Ignoring status change for palette [{0}] b/c UI is not visible for {1}", palette, GetType().Name);
                return;
            }

            ProcessPaletteColorsLoadStatusChanged(palette);
        }

        /// <summary>
        /// Started shows the wait animation, and both completed statuses build the grid and hide
        /// it. Any other status does nothing, leaving the wait animation as it was.
        /// </summary>
        private void ProcessPaletteColorsLoadStatusChanged(IPalette palette)
        {
            switch (palette.ColorsLoadedStatus)
            {
                case ColorLoadOperationStatuses.Started:
                    _logger.DebugFormat("Waiting to finish loading colors for palette [{0}]", palette);
                    IsWaitAnimationVisible = true;
                    break;
                case ColorLoadOperationStatuses.CompletedSolidsOnly:
                case ColorLoadOperationStatuses.CompletedSolidsAndTints:
                    _logger.DebugFormat("Displaying loaded colors for palette [{0}]", palette);
                    GenerateColorGridDataAfterLoad();
                    break;
            }
        }

        protected abstract void GenerateColorGridData();

        /// <summary>
        /// The wait flag is cleared only after generation returns, because OnColorsProcessed skips
        /// refreshes while the wait animation is visible.
        /// </summary>
        private void GenerateColorGridDataAfterLoad()
        {
            GenerateColorGridData();

            IsWaitAnimationVisible = false;
        }

        /// <summary>
        /// Cleared on every palette selection and never set to true in this class. A subclass must
        /// set it after building data, or RefreshChangedData is never reached.
        /// </summary>
        protected bool IsColorGridDataGenerated { get; set; }

        /// <summary>
        /// When app loses focus, close the popup
        /// </summary>
        private void OnAppFocusChanged(AppFocusChangedEventPayload e)
        {
            if (!IsUIVisible)
            {
                return;
            }

            if (!e.IsFocused && InternalPopupColor != null)
            {
                SetNoPopupColor();
            }
        }

        /// <summary>
        /// A refresh happens only for a visible grid showing the event's palette, once that
        /// palette's colors have completed loading, with no wait animation and with grid data
        /// already generated.
        /// </summary>
        private void OnColorsProcessed(ColorsProcessedEventPayload e)
        {
            if (!IsUIVisible)
            {
                return;
            }

            var palette = e.Palette;
            if (palette != _paletteSelectionModel.SelectedPalette)
            {
                return;
            }

            if (palette.ColorsLoadedStatus != ColorLoadOperationStatuses.CompletedSolidsOnly &&
                palette.ColorsLoadedStatus != ColorLoadOperationStatuses.CompletedSolidsAndTints)
            {
                return;
            }

            if (IsWaitAnimationVisible || !IsColorGridDataGenerated)
            {
                return;
            }

            RefreshChangedData(e);
        }

        protected abstract void RefreshChangedData(ColorsProcessedEventPayload e);

        #endregion

        #region Options

        private void ColorGridViewOptionsOnOptionsSaved()
        {
            NotifyPropertyChanged("ColorSplitDisplayOption");
            NotifyPropertyChanged("ShouldHideBridgeColor");
            NotifyPropertyChanged("CanShowDisplayGamutWarnings");
            NotifyPropertyChanged("CanShowBridgeGamutWarnings");
        }

        #endregion

        #region Filter events

        /// <summary>
        /// A filter in this grid's own model context rebuilds the data while keeping the requested
        /// popup color.
        /// </summary>
        private void OnFilterAppliedInContext(FilterAppliedInContextEventPayload e)
        {
            if (!IsUIVisible)
            {
                return;
            }

            if (e.ModelContext == ModelContext)
            {
              RegenerateDataSavingPopupColor();
            }
        }

        /// <summary>
        /// A reset in this context rebuilds only when the filter model's filtered palette is the
        /// one this grid shows.
        /// </summary>
        private void OnFilterResetInContext(FilterResetInContextEventPayload e)
        {
            if (!IsUIVisible)
            {
                return;
            }

            if ((e.ModelContext == ModelContext) && (_paletteFilterModel.FilteredPalette == _paletteSelectionModel.SelectedPalette))
            {
                RegenerateDataSavingPopupColor();
            }
        }

        /// <summary>
        /// The requested color is captured before the rebuild. With no popup the scroll goes back
        /// to the start; otherwise the subclass re-shows the popup for that color.
        /// </summary>
        private void RegenerateDataSavingPopupColor()
        {
            var colorToSelect = InternalPopupColor;
            SavePopupColorBeforeDataReset(colorToSelect);

            GenerateColorGridDataAfterLoad();

            if (colorToSelect == null)
            {
                View.ResetScrollPosition();
            }
            else
            {
                ShowColorPopupAfterDataReset(colorToSelect);
            }
        }

        /// <summary>
        /// Receives the color that had the popup before the rebuild and is expected to re-show it
        /// against the new data.
        /// </summary>
        protected abstract void ShowColorPopupAfterDataReset(IColor colorToSelect);

        /// <summary>
        /// SetNoPopupColor clears both popup colors and hides the popup; the request is then
        /// restored so the color is still known after the data reset. A null color changes nothing.
        /// </summary>
        protected void SavePopupColorBeforeDataReset(IColor colorToSelect)
        {
            if (colorToSelect != null)
            {
                SetNoPopupColor();
                InternalPopupColor = colorToSelect;
            }
        }

        #endregion

        #region Properties

        public bool CanDisplayColorPopup { get; set; }

        /// <summary>
        /// The color requested for the popup, set before the popup is actually shown; PopupColor
        /// follows it only once OnViewColorPopupHidden displays it.
        /// </summary>
        protected IColor InternalPopupColor { get; private set; }

        public IColor PopupColor
        {
            get { return _popupColor; }
            private set
            {
                _popupColor = value;
                NotifyPropertyChanged("PopupColor");
            }
        }

        public IPalette PopupPalette
        {
            get { return _paletteSelectionModel.SelectedPalette; }
        }

      /// <summary>
      /// Updated on every mouse-down that is not ignored, even when the popup does not change.
      /// </summary>
      protected IColor LastSelectedColor { get; private set; }

        /// <summary>
        /// The setter always notifies and calls the hook, even when the value is unchanged.
        /// </summary>
        public bool IsWaitAnimationVisible
        {
            get { return _isWaitAnimationVisible; }
            set
            {
                _isWaitAnimationVisible = value;
                NotifyPropertyChanged("IsWaitAnimationVisible");

                OnIsWaitAnimationVisibleChanged();
            }
        }

        protected virtual void OnIsWaitAnimationVisibleChanged()
        {

        }

        public string WaitStatusText
        {
            // The default resource text is loaded lazily on first read and then cached in the
            // field.
            get { return _waitStatusText ?? (_waitStatusText = Resources.ColorGridViewModelBase_DefaultWaitStatusText); }
        }
        
        /// <summary>
        /// When useCustomText is false, the customText argument is ignored and the default text is
        /// restored.
        /// </summary>
        public void SetWaitStatusText(bool useCustomText, string customText)
        {
            _waitStatusText = useCustomText ? customText : Resources.ColorGridViewModelBase_DefaultWaitStatusText;
            NotifyPropertyChanged("WaitStatusText");
        }

        /// <summary>
        /// Hiding the bridge color wins and gives OriginalOnly; otherwise the option for a visible
        /// bridge split gives Auto, and a hidden split gives BridgeOnly.
        /// </summary>
        public ColorSplitDisplayOptions ColorSplitDisplayOption
        {
            get
            {
                if (ShouldHideBridgeColor)
                {
                    return ColorSplitDisplayOptions.OriginalOnly;  
                }

                return _colorGridViewOptions.IsBridgeSplitColorVisible
                           ? ColorSplitDisplayOptions.Auto
                           : ColorSplitDisplayOptions.BridgeOnly;
            }
        }

        /// <summary>
        /// A plain auto-property with no change notification; bindings see a new value only when
        /// the options-saved handler re-notifies it.
        /// </summary>
        public bool ShouldHideBridgeColor { get; set; }

        /// <summary>
        /// Returns -1 when no palette is selected, so bindings can tell that apart from a real
        /// column count.
        /// </summary>
        public int PaletteColumns
        {
            get
            {
                if (!_paletteSelectionModel.HasSelectedPalette)
                {
                    return -1;
                }

                return _paletteSelectionModel.SelectedPalette.Columns;
            }
        }

        public bool CanShowDisplayGamutWarnings
        {
            get { return _colorGridViewOptions.CanShowDisplayGamutWarnings; }
        }

        public bool CanShowBridgeGamutWarnings
        {
            get { return _colorGridViewOptions.CanShowBridgeGamutWarnings; }
        }

        /// <summary>
        /// The command is created on first access and reused afterwards.
        /// </summary>
        public ICommand DoneCommand
        {
            get { return _doneCommand ?? (_doneCommand = new RelayCommand(OnDoneClicked)); }
        }

        private void OnDoneClicked()
        {
            SetNoPopupColor();
        }

        #endregion

        #region Drag-and-drop

        private void ProgressDragEnter()
        {
            SetNoPopupColor();
        }

        /// <summary>
        /// Nothing happens with no selection. Only user-created palettes allow Move, and only for
        /// those are the colors removed before the drag and restored afterwards if needed.
        /// </summary>
        private void OnViewDragRequested()
        {
            var selectedColors = GetSelectedColors();
            if (selectedColors.Count == 0)
            {
                return;
            }

            //Attempt to close the popup here. Otherwise when the drop is performed on another window (e.g. different instance of PB), 
            //windows closes that window instead of colorpopup (maybe b/c colorpopup still has mouse capture)
            //We are relying on this to set popupcolor to null, so that if the mouse is still hovering over a color in the grid, the popup won't re-appear
            SetNoPopupColor();

            var palette = _paletteSelectionModel.SelectedPalette;
            var isUserPalette = palette.IsUserCreatedUserPalette;
         
            var backupColors = CutColorsForMove(palette, selectedColors, isUserPalette);

            var data = _dragDataFactory.CreateColorDragData(palette, selectedColors);

            var allowedEffects = isUserPalette ? DragDropEffects.Copy | DragDropEffects.Move : DragDropEffects.Copy;
            var resultEffects = View.StartDrag(data, allowedEffects);

            RestoreAfterDragCancel(palette, isUserPalette, resultEffects, backupColors);
        }

        protected abstract IList<IColor> GetSelectedColors();

        /// <summary>
        /// Returns null when moving is not allowed; RestoreAfterDragCancel reads the backup only
        /// under the same flag, so the null is never used.
        /// </summary>
        private IEnumerable<IColor> CutColorsForMove(IPalette palette, IEnumerable<IColor> selectedColors, bool allowMoveColors)
        {
            List<IColor> backupColors = null;

            if (allowMoveColors)
            {
                // The copy is taken before removal, so a restore brings back the original order,
                // e.g. [A,B,C] after dragging B.
                backupColors = new List<IColor>(palette.Colors);

                DeleteColors(palette, selectedColors);
            }

            return backupColors;
        }

        /// <summary>
        /// Removal happens under a lock on the palette, and the grid is rebuilt after the lock is
        /// released. Each entry removes at most one matching color.
        /// </summary>
        protected void DeleteColors(IPalette palette, IEnumerable<IColor> selectedColors)
        {
            lock (palette)
            {
                foreach (var selectedColor in selectedColors)
                {
                    palette.Colors.Remove(selectedColor);
                }
            }

            GenerateColorGridData();
        }

        /// <summary>
        /// With [A,B,C] and B dragged, the palette holds [A,C] during the drag. An exact result of
        /// None or Copy resets it to [A,B,C] and rebuilds the grid; any other result, such as Move,
        /// keeps the removal.
        /// </summary>
        private void RestoreAfterDragCancel(IPalette palette, bool allowMoveColors, DragDropEffects resultEffects, IEnumerable<IColor> backupColors)
        {
            if (allowMoveColors)
            {
                if (resultEffects == DragDropEffects.None || resultEffects == DragDropEffects.Copy)
                {
                    palette.Colors.Clear();
                    palette.Colors.AddRange(backupColors);
					// Provide for presentation filter updated in Color Grid Views
					GenerateColorGridData();
                }
            }
        }

        #endregion
    }
}
