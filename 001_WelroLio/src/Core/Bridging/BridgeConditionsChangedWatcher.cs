/*
 * Listens for selection, display, color-load and rebridge events and turns each one into a
 * rebridge request for a palette, sent to the background worker manager. Every handler ends in
 * SetAndBeginBridging, which publishes a not-bridging status when the manager refuses. The
 * conditions come from CreateConditionSets, which reads a model context's bridge-to item, Delta E
 * tolerance, lighting spec and display index. Palette selection and color-load events rebridge
 * only when these conditions differ from the ones stored on the palette, and that work is queued
 * through the delegate helper. Display-index and color-load events use the primary context taken
 * at construction, while the other events carry their own context.
 */
using System;
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Events;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Bridging
{
    [InjectedSingleton(AutoInstantiate = true)]
    public class BridgeConditionsChangedWatcher : IBridgeConditionsChangedWatcher
	{
		private readonly IEventAggregatorWrapper _eventAggregator;
		private readonly IBridgeBackgroundWorkerManager _bridgeBackgroundWorkerManager;
		private readonly ILogger _logger;
		private readonly IBridgeToItemListModel _bridgeToItemListModel;
		private readonly IPaletteColorDataLoader _paletteColorDataLoader;
		private readonly IDelegateHelper _delegateHelper;
		/// <summary>
		/// This is the primary context, fixed at construction. Display-index changes and color-load
		/// events are checked only against it, never against other contexts.
		/// </summary>
		private readonly IModelContext _modelContext;

		/// <summary>
		/// displayInfoModel and modelContextListModel are used only here: the first to hook the
		/// display-change event, the second to capture the primary context.
		/// </summary>
		public BridgeConditionsChangedWatcher(IEventAggregatorWrapper eventAggregator, IBridgeBackgroundWorkerManager bridgeBackgroundWorkerManager, ILogger logger, IDisplayInfoModel displayInfoModel, IModelContextListModel modelContextListModel, IBridgeToItemListModel bridgeToItemListModel, IPaletteColorDataLoader paletteColorDataLoader, IDelegateHelper delegateHelper)
		{
			_eventAggregator = eventAggregator;
			_bridgeBackgroundWorkerManager = bridgeBackgroundWorkerManager;
			_logger = logger;
			_bridgeToItemListModel = bridgeToItemListModel;
			_paletteColorDataLoader = paletteColorDataLoader;
			_delegateHelper = delegateHelper;
			_modelContext = modelContextListModel.PrimaryContext;

			// Subscribing happens last, after every field is assigned, so a handler that fires
			// right away never sees an unset dependency.
			RegisterListeners(displayInfoModel);
		}

		private void RegisterListeners(IDisplayInfoModel displayInfoModel)
		{
			_eventAggregator.Subscribe<PaletteSelectionChangedInContextEventPayload>(OnPaletteSelectionChangedInContext);
			_eventAggregator.Subscribe<BridgeItemSelectionChangedInContextEventPayload>(OnBridgeItemSelectionChangedInContext);
			_eventAggregator.Subscribe<LightingSelectionChangedInContextEventPayload>(OnLightingSelectionChangedInContext);
			_eventAggregator.Subscribe<DeltaEToleranceSelectionChangedInContextEventPayload>(OnDeltaESelectionChangedInContext);
			_eventAggregator.Subscribe<RebridgeInContextRequestedEventPayload>(OnRebridgeInContextRequested);
			_eventAggregator.Subscribe<PaletteColorsLoadStatusChangedEventPayload>(OnPaletteColorsLoadStatusChanged);
			_eventAggregator.Subscribe<RebridgePaletteRequestedEventPayload>(OnRebridgePaletteRequested);

			// Display changes arrive through a plain .NET event rather than the aggregator, and
			// this class never unsubscribes from it.
			displayInfoModel.CurrentDisplayIndexChanged += OnCurrentDisplayIndexChanged;
		}
	
		/// <summary>
		/// A tolerance change always issues a request without comparing against stored conditions.
		/// RequestPaletteBridge does nothing if the context has no selected palette.
		/// </summary>
		private void OnDeltaESelectionChangedInContext(DeltaEToleranceSelectionChangedInContextEventPayload e)
		{
			_logger.DebugFormat("Delta E selection changed in context, rebridging palette [{0}]", e.SelectedDeltaETolerance);
			RequestPaletteBridge(e.ModelContext);
		}

		private void OnPaletteSelectionChangedInContext(PaletteSelectionChangedInContextEventPayload e)
		{
			// The displayed bridge-to item is updated before the condition check, so it reflects
			// the palette's own item even when no rebridge follows.
			SetDisplaySelectedBridgeToItem(e);

            var palette = e.SelectedPalette;
			CheckSelectedPaletteBridgeConditions(palette, e.ModelContext);
		}

		/// <summary>
		/// Shows the palette's own bridge-to item, or the None placeholder if it has none. In the
		/// primary context, items missing locally are pruned first and the chosen item is then
		/// added back if absent, so a palette whose item is missing locally still finds it in the
		/// list.
		/// </summary>
		private void SetDisplaySelectedBridgeToItem(PaletteSelectionChangedInContextEventPayload e)
		{
			var palette = e.SelectedPalette;
			var bridgeToItem = palette.HasBridgeToItem
                                   ? palette.BridgeToItem
                                   : BridgeToItemListModel.NoneBridgeToItem;

			if (e.ModelContext.IsPrimary)
			{
				_bridgeToItemListModel.RemoveItemsMissingOnLocalSystem();
				_bridgeToItemListModel.EnsureBridgeToItemsIncludes(bridgeToItem);
			}
			e.ModelContext.BridgeToItemSelectionModel.DisplaySelectedBridgeToItem = bridgeToItem;
		}

		/// <summary>
		/// Passes useCustomBridgeToItem as true with the palette's own item, so a selection change
		/// never switches the bridge target. Only tolerance, lighting and display come from the
		/// context.
		/// </summary>
		private void CheckSelectedPaletteBridgeConditions(IPalette palette, IModelContext modelContext)
		{
			BridgeConditionsSet bridgeConditions;
            DisplayGamutConditionsSet displayGamutConditions;
			CreateConditionSets(modelContext, out bridgeConditions, out displayGamutConditions, true, palette.BridgeToItem);

			// Both sets must match to skip. For example, the same item, tolerance and lighting but
			// a new display index still rebridges, because the display gamut set differs.
			if (bridgeConditions.Equals(palette.BridgeConditions) 
				&& displayGamutConditions.Equals(palette.DisplayGamutConditions))
			{
				return;
			}

			// Colors are loaded before the bridge request: fully when the context loads full
			// colors by default or the palette is a user-created user palette.
			_delegateHelper.BeginInvoke(() =>
			{
				_paletteColorDataLoader.CheckColorsAreLoaded(palette, modelContext, null, modelContext.ShouldLoadFullColorsByDefault || palette.IsUserCreatedUserPalette);
				_logger.DebugFormat("Rebridging selected palette [{0}]", palette);
				SetAndBeginBridging(palette, bridgeConditions, displayGamutConditions);
			});
		}

		/// <summary>
		/// Only the primary context's selected palette counts, compared by reference, and only once
		/// some of its colors are loaded. Once the palette's stored conditions match, the
		/// comparison stops a repeat rebridge.
		/// </summary>
		private void OnPaletteColorsLoadStatusChanged(PaletteColorsLoadStatusChangedEventPayload e)
		{
			var palette = e.Palette;
			if (!ReferenceEquals(_modelContext.SelectedPalette, palette) || !palette.AreColorsAtLeastPartiallyLoaded)
				return;

			CheckSelectedPaletteBridgeConditions(palette, _modelContext);
		}

		/// <summary>
		/// Unlike the selection path, this uses the context's internal selected bridge-to item and
		/// skips any comparison, so each call with a selected palette sends a request.
		/// </summary>
		private void RequestPaletteBridge(IModelContext modelContext)
		{
			BridgeConditionsSet bridgeConditions;
            DisplayGamutConditionsSet displayGamutConditions;
			CreateConditionSets(modelContext, out bridgeConditions, out displayGamutConditions);

			if (modelContext.HasSelectedPalette)
				SetAndBeginBridging(modelContext.SelectedPalette, bridgeConditions, displayGamutConditions);
		}

		/// <summary>
		/// When the manager returns false, a status event with false is published so listeners
		/// learn that no bridging started.
		/// </summary>
		private void SetAndBeginBridging(IPalette palette, BridgeConditionsSet bridgeConditions, DisplayGamutConditionsSet displayGamutConditions)
		{									
			_logger.InfoFormat("Requesting bridging for palette [{0}] under conditions: [{1}]", palette, bridgeConditions);
            if (!_bridgeBackgroundWorkerManager.SetAndBeginBridging(palette, bridgeConditions, displayGamutConditions))
            {
                _eventAggregator.Publish(new PaletteBridgeStatusChangedEventPayload(palette, false));
            }
		}

        /// <summary>
        /// Both sets share the tolerance and lighting spec. The bridge set adds the bridge-to item,
        /// and the gamut set adds the display index. With useCustomBridgeToItem true,
        /// customBridgeToItem is used even when it is null.
        /// </summary>
        private static void CreateConditionSets(IModelContext modelContext, out BridgeConditionsSet bridgeConditions, out DisplayGamutConditionsSet displayGamutConditions, bool useCustomBridgeToItem = false, INamedBridgeItem customBridgeToItem = null)
        {
            INamedBridgeItem bridgeToItem = useCustomBridgeToItem ? customBridgeToItem : modelContext.InternalSelectedBridgeToItem;
            var deltaETolerance = modelContext.SelectedDeltaETolerance;
            var lightingSpec = modelContext.SelectedLightingSpec;

            bridgeConditions = new BridgeConditionsSet(bridgeToItem, deltaETolerance, lightingSpec);
            displayGamutConditions = new DisplayGamutConditionsSet(modelContext.DisplayIndex, deltaETolerance, lightingSpec);
        }

		/// <summary>
		/// Skips the request when the primary context has no selected palette, or when that palette
		/// has no colors.
		/// </summary>
		private void OnCurrentDisplayIndexChanged()
		{
			if (!_modelContext.HasSelectedPalette || !_modelContext.SelectedPalette.HasColors) 
				return;
			
			_logger.DebugFormat("Display index changed in context, rebridging palette [{0}]", _modelContext.SelectedPalette);
			RequestPaletteBridge(_modelContext);
		}

		private void OnBridgeItemSelectionChangedInContext(BridgeItemSelectionChangedInContextEventPayload e)
		{
			if (!e.ModelContext.HasSelectedPalette)
				return;

			var palette = e.SelectedPalette;
			// Reference comparison: selecting the very instance the palette already uses does not
			// rebridge.
			if (!ReferenceEquals(palette.BridgeToItem, e.InternalSelectedBridgeToItem))
			{    
				_logger.DebugFormat("Bridge item selection changed in context, rebridging palette [{0}]", e.SelectedPalette);
                RequestPaletteBridge(e.ModelContext);
			}
		}

		private void OnLightingSelectionChangedInContext(LightingSelectionChangedInContextEventPayload e)
		{
			_logger.DebugFormat("Lighting selection changed in context, rebridging palette [{0}]", e.SelectedPalette);
			RequestPaletteBridge(e.ModelContext);
		}

        private void OnRebridgeInContextRequested(RebridgeInContextRequestedEventPayload e)
		{
			_logger.DebugFormat("Rebridging in context {0}", e.ModelContext);
			RequestPaletteBridge(e.ModelContext);
		}

		/// <summary>
		/// When the event carries no display gamut conditions, they are built from the primary
		/// context. The bridge set built alongside is discarded in favour of the event's own
		/// BridgeConditionsSet.
		/// </summary>
		private void OnRebridgePaletteRequested(RebridgePaletteRequestedEventPayload e)
		{
            var displayGamutConditions = e.DisplayGamutConditions;
            if (displayGamutConditions == null)
            {
                BridgeConditionsSet bridgeConditions;
                CreateConditionSets(_modelContext, out bridgeConditions, out displayGamutConditions);
            }

            _logger.DebugFormat("Rebridging palette {0} using a specific set of conditions", e.Palette);
			SetAndBeginBridging(e.Palette, e.BridgeConditionsSet, displayGamutConditions);
		}
	}
}
