/*
 * Backs an editable color grid for the selected palette. It turns the palette's colors, or the
 * filtered subset, into color items for the view, and lets the user delete colors and add or move
 * them by drag and drop. Drag-over has the grid logic insert a null-color placeholder into the
 * palette, drag-leave removes it, and a drop replaces it with moved or cloned colors or with a
 * tokenized wait placeholder. Later extracted-color events swap that placeholder for real colors.
 * Palette edits run on a non-main thread under a private lock and a lock on the palette itself,
 * and each ends by rebuilding the grid and then publishing a rebridge or save request.
 */
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.Events;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;
using WelroLio.Core.Bridging;
using WelroLio.UI.Core;
using WelroLio.UI.DnD;
using WelroLio.UI.Models;
using WelroLio.Core.ColorObjects;
using WelroLio.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media;

using ColorObjects_Color = WelroLio.Core.ColorObjects.Color;
using Properties_Resources = WelroLio.Properties.Resources;

namespace WelroLio.UI.Controls
{
  public class ColorGridEditViewModel : ColorGridViewModelBase<IColorGridEditView>, IColorGridEditViewModel
  {
    #region Private Properties

    /// <summary>
    /// Serializes every action queued through BeginLockOnNonMainThread, so drag, drop and insert
    /// handlers never edit the palette concurrently with each other.
    /// </summary>
    private readonly object _lockObject = new object();
    private readonly IInjectionContainer _injectionContainer;
    private readonly IDispatcherWrapper _dispatcherWrapper;
    private readonly IColorGridLogic _colorGridLogic;
    private readonly IColorFactory _colorFactory;
    private readonly IPaletteExpirationModel _paletteExpirationModel;
    private readonly IPaletteListModel _paletteListModel;
    private readonly IImageCache _imageCache;
    private ObservableCollection<IColorItem> _colorItems;
		/// <summary>
		/// One shared item stands for every NullColor slot. ConvertColorsToColorItems reuses this
		/// instance instead of making one per slot, so its IsSelected state carries over between
		/// rebuilds.
		/// </summary>
		private readonly ColorItem DropPlaceholderColorItem;
    /// <summary>
    /// Set when inserted colors need a rebridge while wait placeholders remain. A later
    /// RefreshViewAfterInsertingColors call with no placeholders left publishes the rebridge and
    /// clears the flag.
    /// </summary>
    private bool _isWaitingToBridgePalette;

    #endregion

    public ColorGridEditViewModel(
      IColorGridEditView view, IModelContextListModel modelContextListModel,
      IEventAggregatorWrapper eventAggregator, IColorGridViewOptions colorGridViewOptions,
      IInjectionContainer injectionContainer, IDispatcherWrapper dispatcherWrapper,
      IColorGridLogic colorGridLogic, IDelegateHelper delegateHelper, ILogger logger,
      IViewModelBehaviorHelper viewModelBehaviorHelper, IDragDataFactory dragDataFactory,
      ICommandHandler commandHandler, IPaletteExpirationModel paletteExpirationModel,
      IPaletteListModel paletteListModel, IImageCache imageCache, IColorFactory colorFactory)
      : base(view, modelContextListModel, eventAggregator, colorGridViewOptions,
        injectionContainer, viewModelBehaviorHelper, dragDataFactory, logger)
    {
      _injectionContainer = injectionContainer;
      _dispatcherWrapper = dispatcherWrapper;
      _colorGridLogic = colorGridLogic;
      _colorFactory = colorFactory;
      _paletteExpirationModel = paletteExpirationModel;
      _paletteListModel = paletteListModel;
      _imageCache = imageCache;

      // Created with a null color; its item type marks the drop position rather than a real color.
      DropPlaceholderColorItem = new ColorItem(null, delegateHelper)
      {
        ColorItemType = ColorItemTypes.DropPlaceholder
      };

      // Fills the grid at construction when a palette is already selected. This runs after the
      // fields above are assigned, so GenerateColorGridData can use the dispatcher.
      if(_paletteSelectionModel.HasSelectedPalette)
      {
        OnPaletteSelected(_paletteSelectionModel.SelectedPalette);
      }

      RegisterListeners(commandHandler);
    }

    #region Private Methods

    private void RegisterListeners(ICommandHandler commandHandler)
    {
      View.SelectionChanged += OnViewSelectionChanged;
      // Delete is bound on the view. CanDeleteColors decides whether the command is enabled, and
      // DeleteColors marks the event handled only when something was deleted.
      commandHandler.RegisterViewCommandHandler(View, ApplicationCommands.Delete,
        DeleteColors, CanDeleteColors);

      _eventAggregator.Subscribe<ExtractedColorsMatchedEventPayload>(OnExtractedColorsMatched);
      _eventAggregator.Subscribe<AddColorsRequestedEventPayload>(OnAddColorsRequested);
			_eventAggregator.Subscribe<PaletteRenamedEventPayload>(OnPaletteRenamed);
    }

    protected override void RegisterDragEventListeners(IDragEventManager dragEventManager)
    {
      base.RegisterDragEventListeners(dragEventManager);
      dragEventManager.ProcessingDragOver += ProcessDragOver;
      dragEventManager.ProcessingDragLeave += ProcessDragLeave;
      dragEventManager.ProcessingDrop += ProcessDrop;
    }

    protected override void OnDispose()
    {
      // Detaches the view selection handler before base cleanup runs.
      View.SelectionChanged -= OnViewSelectionChanged;
      base.OnDispose();
    }

    protected override void OnIsUIEnabledChanged()
    {
      // Carries this grid's model context so listeners can tell which grid changed.
      _eventAggregator.Publish(new EditGridEnabledChangedEventPayload(ModelContext, IsUIEnabled));
    }

    private void OnViewSelectionChanged()
    {
      var colorItems = GetSelectedColorItems();
      // With more than one item selected, no single color can own the popup, so the popup is
      // cleared. A single selection leaves it as it is.
      if(colorItems.Count > 1)
      {
        SetNoPopupColor();
      }
    }

    /// <summary>
    /// Returns false with no change when deletion is not allowed. Otherwise it clears the popup
    /// first, so the popup never points at a removed color, then deletes. It requests a save only
    /// if at least one deleted color held color values. Example: deleting only two wait
    /// placeholders, which have no values, skips the save.
    /// </summary>
    private bool DeleteColorsAndSavePalette()
    {
      var palette = _paletteSelectionModel.SelectedPalette;
      IList<IColor> selectedColors;
      if(!CanDeleteColors(palette, out selectedColors))
      {
        return false;
      }

      SetNoPopupColor();

      DeleteColors(palette, selectedColors);
      var numInvalidColors = selectedColors.Count(x => x != null && x.HasColorValues);
      if(numInvalidColors > 0)
      {
        RequestPaletteSave(palette);
      }
      return true;
    }

    private void RequestPaletteSave(IPalette palette)
    {
      _eventAggregator.Publish(new PaletteSaveRequestedEventPayload(palette));
    }

    private bool CanDeleteColors(IPalette palette, out IList<IColor> selectedColors)
    {
      var canEdit = palette != null && palette.IsUserCreatedUserPalette;
      selectedColors = GetSelectedColors();
      // Evaluates as (count > 0 && IsUIEnabled) ? canEdit : false. Example: two selected colors
      // with the UI enabled, on a palette that is not a user-created user palette, give false. The
      // selected colors are returned through the out parameter even when the result is false.
      return selectedColors.Count > 0 && IsUIEnabled ? canEdit : false;
    }

    private void CanDeleteColors(object sender, CanExecuteRoutedEventArgs e)
    {
      var palette = _paletteSelectionModel.SelectedPalette;
      IList<IColor> selectedColors;
      // Routed CanExecute adapter; the selected colors are discarded and only CanExecute is set.
      e.CanExecute = CanDeleteColors(palette, out selectedColors);
    }

    private void DeleteColors(object sender, ExecutedRoutedEventArgs e)
    {
      if(DeleteColorsAndSavePalette())
      {
        e.Handled = true;
      }
    }

    private List<IColorItem> GetSelectedColorItems()
    {
      return ColorItems.Where(colorItem => colorItem.IsSelected).ToList();
    }

    protected override void OnViewEmptySpaceClicked()
    {
      // After base handling, clicking empty space clears the selection of every item in the grid.
      base.OnViewEmptySpaceClicked();
      var colorItems = GetSelectedColorItems();
      foreach(var colorItem in colorItems)
      {
        colorItem.IsSelected = false;
      }
    }

    protected override bool ShouldUIBeVisibleForPalette(IPalette palette)
    {
      // Expired palettes keep the UI visible even when they are not user-created, so the expired
      // prompt can be shown.
      return palette.IsUserCreatedUserPalette ||
        palette.Status == PaletteStatus.Expired;
    }

    protected override void GenerateColorGridData()
    {
      // _dispatcherWrapper is assigned only in this class's constructor body, so a call that
      // arrives before that body has run finds it null and returns early.
      if(_dispatcherWrapper == null)
      {
        _logger.DebugFormat("Cannot generate color grid data until object is " +
          "fully initalized");
        return;
      }

      // For an expired palette no items are built: only the prompt state is updated and the grid
      // is reported as generated, leaving ColorItems unchanged.
      if(_paletteSelectionModel.HasSelectedPalette &&
        _paletteSelectionModel.SelectedPalette.Status == PaletteStatus.Expired)
      {
        SetIsAddColorsPromptVisible();
        IsColorGridDataGenerated = true;
        return;
      }

      // Source priority is the active filter, then the selected palette's colors, else an empty
      // list, which leaves the grid empty.
      var colorsToConvert = _paletteFilterModel.IsFilterInEffect ?
        _paletteFilterModel.FilteredColors : _paletteSelectionModel.HasSelectedPalette ?
        (IList<IColor>)_paletteSelectionModel.SelectedPalette.Colors : new List<IColor>();

      // Items are built on the calling thread and only the swap of the observable collection is
      // dispatched, because ColorItems is exposed to the view.
      var colorItems = ConvertColorsToColorItems(colorsToConvert);
      _dispatcherWrapper.SafeDispatch(() =>
      {
        if(ColorItems.Count > 0)
        {
          ColorItems.Clear();
        }
        ColorItems.AddRange(colorItems);
        SetIsAddColorsPromptVisible();
      });
      IsColorGridDataGenerated = true;
    }

    /// <summary>
    /// Maps the NullColor sentinel to the shared drop placeholder, colors without values to wait
    /// placeholders keyed by their ObjectId, and others to items from the container. On an
    /// exception the error is logged and the items converted so far are returned, so the grid shows
    /// a partial list instead of failing.
    /// </summary>
    private IEnumerable<IColorItem> ConvertColorsToColorItems(
      IEnumerable<IColor> colors)
    {
      var colorItems = new List<IColorItem>();
      try
      {
        foreach(var color in colors)
        {
          if(color == ColorGridLogic.NullColor)
          {
            colorItems.Add(DropPlaceholderColorItem);
          }
          else
          {
            var colorItem = _injectionContainer.GetInstance<IColorItem, IColor>(color);
            colorItems.Add(colorItem);
            if(!color.HasColorValues)
            {
              // OnExtractedColorsMatched later finds this item by comparing against the token.
              colorItem.PlaceholderToken = color.ObjectId;
              colorItem.ColorItemType = ColorItemTypes.WaitPlaceholder;
            }
          }
        }
      }
      catch(Exception e)
      {
        _logger.ErrorFormat("Error converting colors to color items:{0}{1}",
          Environment.NewLine, e);
      }
      return colorItems;
    }

    protected override void RefreshChangedData(ColorsProcessedEventPayload e)
    {
      _dispatcherWrapper.SafeDispatch(() =>
      {
        var palette = e.Palette;
        // The index range is inclusive. Example: first 3 and last 5 notify the colors at indexes
        // 3, 4 and 5.
        for(var i = e.FirstProcessedColorIndex; i <= e.LastProcessedColorIndex; i++)
        {
          var color = palette.Colors[i];
          if(color == InternalPopupColor)
          {
            // Keeps the popup color so it can be restored once the data reset finishes.
            SavePopupColorBeforeDataReset(color);
          }

          // With a filter, grid positions do not match palette positions, and an index past the
          // item count has no item at that position. In both cases the item is searched for by
          // color reference instead.
          if(_paletteFilterModel.IsFilterInEffect || i >= ColorItems.Count)
          {
            FindColorItemAndDo(color, colorItem => colorItem.NotifyColorChanged());
          }
          else
          {
            ColorItems[i].NotifyColorChanged();
          }
        }
      });
    }

    protected override void ShowColorPopupAfterDataReset(IColor colorToSelect)
    {
      FindColorItemAndDo(colorToSelect, colorItem => View.ScrollColorItemIntoViewAndShowPopup(colorItem));
    }

    /// <summary>
    /// Compares by reference and acts only on the first matching item. A color with no item does
    /// nothing.
    /// </summary>
    private void FindColorItemAndDo(IColor color, Action<IColorItem> action)
    {
      foreach(var colorItem in ColorItems)
      {
        if(colorItem.Color == color)
        {
          action.Invoke(colorItem);
          break;
        }
      }
    }

    #endregion

    #region Public Properties - IColorGridEditViewModel

    public ObservableCollection<IColorItem> ColorItems
    {
      get
      {
        // Created lazily on first access and then kept, so bindings always see the same collection
        // instance.
        return _colorItems ?? (_colorItems = new ObservableCollection<IColorItem>());
      }
    }

    public BitmapImage AddColorsImage
    {
      // Deprecated and expired palettes get the clock image; any other status, or no palette, gets
      // the empty-patches image. AddColorsPromptColor applies the same status test.
      get
      {
        var selectedPalette = _paletteSelectionModel.SelectedPalette;
        if(selectedPalette != null)
        {
          if(selectedPalette.Status == PaletteStatus.Deprecated ||
            selectedPalette.Status == PaletteStatus.Expired)
          {
            return _imageCache.GetImage("Clock.png");
          }
        }
        return _imageCache.GetImage("EmptyPatches.png");
      }
    }

    public bool IsAddColorsPromptVisible { get; private set; }

    public string AddColorsPromptColor
    {
      get
      {
        var selectedPalette = _paletteSelectionModel.SelectedPalette;
        if(selectedPalette != null)
        {
          if(selectedPalette.Status == PaletteStatus.Deprecated ||
            selectedPalette.Status == PaletteStatus.Expired)
          {
            return "DarkRed";
          }
        }
        return "DarkGray";
      }
    }

    public string AddColorsPromptText
    {
      // Returns null when there is no palette. Deprecated and expired palettes get status
      // messages. For an expired palette, the context palette is looked up, and if it is found,
      // its first match's name is used when the context name is blank. Other palettes get a text
      // that depends on whether source image data exists.
      get
      {
        var selectedPalette = _paletteSelectionModel.SelectedPalette;
        if(selectedPalette == null)
        {
          return null;
        }

        if(selectedPalette.Status == PaletteStatus.Deprecated)
        {
          return String.Format(WelroLio.Properties.Resources.ColorGridEditViewModel_DeprecatedPaletteMsg,
            selectedPalette.ContextPaletteName, selectedPalette);
        }
        else if(selectedPalette.Status == PaletteStatus.Expired)
        {
          var contextPaletteId = _paletteExpirationModel.GetContextPaletteId(
            selectedPalette);
          // With no known context palette id, the generic expired message is used.
          if (contextPaletteId == null)
          {
            return String.Format(WelroLio.Properties.Resources.ColorGridEditViewModel_ExpiredPaletteMsg,
            selectedPalette, selectedPalette.ContextPaletteName);
          }
          var matchingPalettes = _paletteListModel.GetAllPalettesWithId(
            contextPaletteId);
          if(matchingPalettes.Count > 0)
          {
            var originalPaletteName = String.IsNullOrWhiteSpace(selectedPalette.ContextPaletteName) ?
              matchingPalettes[0].Name : selectedPalette.ContextPaletteName;
            return String.Format(WelroLio.Properties.Resources.ColorGridEditViewModel_ExpiredContextPaletteMsg,
              selectedPalette, originalPaletteName);
          }
          else
          {
            return String.Format(WelroLio.Properties.Resources.ColorGridEditViewModel_InaccessibleContextPaletteMsg,
              selectedPalette, selectedPalette.ContextPaletteName);
          }
        }
        else if(!selectedPalette.HasSourceImageData)
        {
          return WelroLio.Properties.Resources.ColorGridEditViewModel_AddColorsPromptText_NoImage;
        }

        return WelroLio.Properties.Resources.ColorGridEditViewModel_AddColorsPromptText_WithImage;
      }
    }

    protected override void OnIsWaitAnimationVisibleChanged()
    {
      // The prompt depends on the wait animation, so its visibility is recomputed whenever the
      // animation toggles.
      SetIsAddColorsPromptVisible();
    }

    private void SetIsAddColorsPromptVisible()
    {
      var selectedPalette = _paletteSelectionModel.SelectedPalette;
      // The prompt shows when no wait animation is running and the palette is missing, has no
      // colors, or is expired. Example: an expired palette that still has colors, with no
      // animation, shows the prompt and hides the grid.
      IsAddColorsPromptVisible = !IsWaitAnimationVisible &&
        (selectedPalette == null || !selectedPalette.HasColors ||
        selectedPalette.Status == PaletteStatus.Expired);
      // All five properties derive from the same state, so they are notified together to keep the
      // view consistent.
      NotifyPropertyChanged("IsAddColorsPromptVisible");
      NotifyPropertyChanged("IsColorGridVisible");
      NotifyPropertyChanged("AddColorsPromptText");
      NotifyPropertyChanged("AddColorsPromptColor");
      NotifyPropertyChanged("AddColorsImage");
    }

    public bool IsColorGridVisible
    {
      // The grid and the prompt are mutually exclusive, and both hide while the wait animation
      // runs.
      get { return !IsWaitAnimationVisible && !IsAddColorsPromptVisible; }
    }

    protected override IList<IColor> GetSelectedColors()
    {
      // Returns the colors in grid order, which under a filter may differ from palette order.
      return ColorItems
        .Where(colorItem => colorItem.IsSelected)
        .Select(colorItem => colorItem.Color).ToList();
    }

    #endregion

    #region Drag and Drop

    /// <summary>
    /// Queues the action on a non-main thread and runs it under _lockObject, so queued drag and
    /// insert actions run one at a time. The caller does not wait for it.
    /// </summary>
    private void BeginLockOnNonMainThread(Action action)
    {
      _dispatcherWrapper.BeginRunOnNonMainThread(() =>
      {
        lock(_lockObject)
        {
          action.Invoke();
        }
      });
    }

    /// <summary>
    /// Rejects deprecated and expired palettes, then queues a background step that moves the
    /// placeholder to the hovered index and rebuilds the grid only when the grid logic reports a
    /// change. The returned effect is Move for colors dragged from this same palette, Copy for any
    /// other drag, and None while the UI is disabled.
    /// </summary>
    private DragDropEffects ProcessDragOver(Point point, IDataObject dragData)
    {
      var palette = _paletteSelectionModel.SelectedPalette;
      if(palette.Status == PaletteStatus.Deprecated ||
        palette.Status == PaletteStatus.Expired)
      {
        return DragDropEffects.None;
      }

      // The index is read from the view on the calling thread, before the background work is
      // queued.
      var dragOverColorIndex = View.GetDragOverColorIndex(point);
      BeginLockOnNonMainThread(() =>
      {
        if(_colorGridLogic.UpdateDragPlaceholder(palette, dragOverColorIndex))
        {
          // Deselects the shared placeholder so a moved placeholder never shows as selected.
          DropPlaceholderColorItem.IsSelected = false;
          GenerateColorGridData();
        }
      });

      DragDropEffects effects;
      if(IsUIEnabled)
      {
        ColorDragData colorDragData;
        if(dragData.TryGetData(out colorDragData))
        {
          var isInternalDrag = colorDragData.SourcePalette == palette;
          effects = isInternalDrag ? DragDropEffects.Move : DragDropEffects.Copy;
        }
        else
        {
          effects = DragDropEffects.Copy;
        }
      }
      else
      {
        effects = DragDropEffects.None;
      }
      return effects;
    }

    private void ProcessDragLeave()
    {
      // Removes the placeholder left by drag-over, if there is one, and rebuilds only when the
      // palette changed. The palette lock guards the color list against the other handlers that
      // edit it under the same lock.
      BeginLockOnNonMainThread(() =>
      {
        var palette = _paletteSelectionModel.SelectedPalette;
        var colorsChanged = false;
        lock(palette)
        {
          var nullColorIndex = palette.Colors.IndexOf(ColorGridLogic.NullColor);
          if(nullColorIndex > -1)
          {
            palette.Colors.RemoveAt(nullColorIndex);
            colorsChanged = true;
          }
        }
        if(colorsChanged)
        {
          GenerateColorGridData();
        }
      });
    }

    /// <summary>
    /// Replaces the placeholder with the dropped content. When ColorDragData is present, which is
    /// when isFileDrop is true, colors are inserted: the same objects for a drop from this palette,
    /// clones for a drop from another one. Otherwise a tokenized placeholder color is inserted, and
    /// an extraction or bridging request carrying the token is published.
    /// </summary>
    private void ProcessDrop(IDataObject dragData)
    {
      BeginLockOnNonMainThread(() =>
      {
        var palette = _paletteSelectionModel.SelectedPalette;
        var isFileDrop = dragData.IsDataPresent<ColorDragData>();
        IColor firstInsertedColor = null;
        String placeholderToken = null;
        // Only drops from the same palette turn this off, which skips the rebridge afterwards.
        var needToSaveAfterInsert = true;

        lock(palette)
        {
          var positionIndex = palette.Colors.IndexOf(ColorGridLogic.NullColor);
          // The placeholder can be missing, for example after a drag-leave, so the last known
          // index is clamped to the list. With LastPlaceholderIndex 12 and 8 colors the position
          // becomes 8; a negative index becomes 0.
          if(positionIndex == -1)
          {
            positionIndex = Math.Max(0, Math.Min(_colorGridLogic.LastPlaceholderIndex,
              palette.Colors.Count));
            _logger.ErrorFormat("Null color not found at drop time, using last known " +
              "placeholder index of {0}.", positionIndex);
          }
          else
          {
            // Removing the placeholder lets the dropped content take its exact position.
            palette.Colors.RemoveAt(positionIndex);
          }

          if(isFileDrop)
          {
            var colorDragData = dragData.GetData<ColorDragData>();
            var isInternalDrop = colorDragData.SourcePalette == palette;
            needToSaveAfterInsert = !isInternalDrop;
            // Clones are tied to the source palette's ObjectId.
            var insertedColors = isInternalDrop ? colorDragData.DraggedColors :
              colorDragData.DraggedColors.Select(x => _colorFactory.CloneColor(x,
                colorDragData.SourcePalette.ObjectId)).ToList();
            firstInsertedColor = InsertColors(palette, insertedColors, positionIndex);
          }
          else
          {
            //add placeholder with new unique token
            placeholderToken = IdGenerator.GenerateNewId();
            // This color carries only the new token as its ObjectId, and the matched-extraction
            // event later uses that token to find its item.
            var nullColor = new ColorObjects_Color()
            {
              ObjectId = placeholderToken
            };
            palette.Colors.Insert(positionIndex, nullColor);
          }
        }

        // Grid refresh and event publishing happen outside the palette lock but still under
        // _lockObject.
        if(isFileDrop)
        {
          RefreshViewAfterInsertingColors(palette, firstInsertedColor,
            needToSaveAfterInsert);
        }
        else
        {
          GenerateColorGridData();

          // Dropped files request color extraction, and an extracted color value requests
          // bridging. Both requests carry the placeholder token so the result can replace the
          // right placeholder.
          if(dragData.GetDataPresent(DataFormats.FileDrop))
          {
            var filePaths = (string[])dragData.GetData(DataFormats.FileDrop);
            _eventAggregator.Publish(new ExtractColorsFromDroppedFilesRequestedEventPayload(ModelContext,
              palette, placeholderToken, filePaths));
          }
          else if(dragData.IsDataPresent<ExtractedColorDragData>())
          {
            var extractedColorDragData = dragData.GetData<ExtractedColorDragData>();
            var draggedColorValue = extractedColorDragData.DraggedColorValue;
            _eventAggregator.Publish(new BridgeExtractedColorRequestedEventPayload(ModelContext,
              palette, placeholderToken, draggedColorValue));
          }
        }
      });
    }

    /// <summary>
    /// Returns the first inserted color for scrolling. With null or empty input it returns null and
    /// leaves the palette unchanged.
    /// </summary>
    private static IColor InsertColors(IPalette palette,
      IList<IColor> colorsToInsert, int insertIndex)
    {
      if(colorsToInsert != null && colorsToInsert.Count > 0)
      {
        palette.Colors.InsertRange(insertIndex, colorsToInsert);
        return colorsToInsert[0];
      }
      return null;
    }

    /// <summary>
    /// After a non-empty insert, rebuilds the grid, scrolls to the first new color and records a
    /// pending rebridge if one was asked for. While any placeholder items remain it stops there,
    /// deferring the rebridge or save. Example: with two file drops in flight, the first match
    /// returns early and the second publishes the rebridge.
    /// </summary>
    private void RefreshViewAfterInsertingColors(IPalette palette,
      IColor firstInsertedColor, bool needToRebridgeAfterInsert)
    {
      if(firstInsertedColor != null)
      {
        SetIsAddColorsPromptVisible();
        GenerateColorGridData();
        FindColorItemAndDo(firstInsertedColor, colorItem =>
          View.ScrollColorItemIntoView(colorItem));

        if(needToRebridgeAfterInsert)
        {
          _isWaitingToBridgePalette = true;
        }

        var numPlaceholders = ColorItems.Count(x => x.IsPlaceholder);
        if(numPlaceholders > 0)
        {
          return;
        }
      }
      else
      {
        GenerateColorGridData();
      }

      // A pending rebridge takes the place of a save; only when none is pending is a save
      // requested.
      if(_isWaitingToBridgePalette)
      {
        _eventAggregator.Publish(new RebridgeInContextRequestedEventPayload(ModelContext));
        _isWaitingToBridgePalette = false;
        return;
      }

      RequestPaletteSave(palette);
    }

    private void OnExtractedColorsMatched(ExtractedColorsMatchedEventPayload e)
    {
      // Acts only for this grid's context and selected palette. The item whose token matches is
      // replaced in the palette by the extracted colors at its position; a token with no item is
      // ignored.
      var distinctColors = e.Colors;
      var placeholderToken = e.PlaceholderToken;
      var palette = _paletteSelectionModel.SelectedPalette;
      if(e.ModelContext == ModelContext && e.Palette == palette)
      {
        BeginLockOnNonMainThread(() =>
        {
          var colorItem = ColorItems.FirstOrDefault(x => x.PlaceholderToken == placeholderToken);
          if(colorItem == null)
          {
            return;
          }

          IColor firstInsertedColor;
          lock(palette)
          {
            var index = palette.Colors.IndexOf(colorItem.Color);
            palette.Colors.RemoveAt(index);
            firstInsertedColor = InsertColors(palette, distinctColors, index);
          }

          RefreshViewAfterInsertingColors(palette,
            firstInsertedColor, true);
        });
      }
    }

    private void OnAddColorsRequested(AddColorsRequestedEventPayload e)
    {
      var palette = _paletteSelectionModel.SelectedPalette;
      if(e.ModelContext == ModelContext && e.Palette == palette)
      {
        BeginLockOnNonMainThread(() =>
        {
          IColor firstInsertedColor;
          lock(palette)
          {
            // Inserting at Count appends the colors after all existing ones.
            var index = palette.Colors.Count;
            firstInsertedColor = InsertColors(palette, e.Colors, index);
          }

          // Always asks for a rebridge, since added colors come from outside the palette.
          RefreshViewAfterInsertingColors(palette,
            firstInsertedColor, true);
        });
      }
    }

		/// <summary>
		/// The prompt text is formatted from the palette, so it is re-notified after a rename.
		/// </summary>
		private void OnPaletteRenamed(PaletteRenamedEventPayload obj)
		{
			NotifyPropertyChanged("AddColorsPromptText");
		}

    #endregion
  }
}
