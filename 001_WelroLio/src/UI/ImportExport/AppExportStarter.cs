/*
 * Starts a palette export through an app export plugin, rebridging the palette first when export
 * settings cannot be built from its current state. ExportUsingPlugin tries to build settings at
 * once and, on success, hands the palette straight to the plugin with the caller's callback.
 * Otherwise it records the request and the palette's original bridge and display-gamut conditions
 * in fields, subscribes to bridge status events and rebridges. When bridging completes,
 * OnPaletteBridgeStatusChanged builds settings and starts the plugin with OnExportPaletteCompleted
 * as its callback. That method bridges back to the original conditions if they changed, waits for
 * the next completion event, then unsubscribes and passes the stored result to the caller.
 */
using System;
using System.ComponentModel;
using WelroLio.Core.Bridging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Events;
using WelroLio.Core.ImportExport;
using WelroLio.Core.ImportExport.AppExport;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;
using WelroLio.Properties;

namespace WelroLio.UI.ImportExport
{
	[InjectedSingleton]
	public class AppExportStarter : AppExportStarterBase, IAppExportStarter
	{
		private readonly ILogger _logger;
		private readonly IPaletteExportSettingsFactory _paletteExportSettingsFactory;
		private readonly IEventAggregatorWrapper _eventAggregator;
		private readonly IBridgeBackgroundWorkerManager _bridgeBackgroundWorkerManager;
		private readonly ILocalizedStringUtility _localizedStringUtility;
		private readonly IModelContext _modelContext;
		/// <summary>
		/// Read once at construction from the spectral permission plugin; it decides which failure
		/// message is shown when settings still cannot be built after rebridging.
		/// </summary>
		private readonly bool _canExportSpectralColorValues;
		private readonly IPaletteListModel _paletteListModel;

		private IAppExportPlugin _appExportPlugin;
		private IPalette _palette;
		private ColorExportTypes _exportType;
		private ColorSpaces _colorSpace;
		private IColorSpec _lightingSpec;
		private WorkflowRunState _workflowRunState;
		private Action<AppExportCompleteEventPayload> _doneAction;
		private string _defaultFolderPath;
		/// <summary>
		/// Palette conditions captured before rebridging; after the export they are compared with
		/// the palette's current ones to decide whether a restoring rebridge is needed, and they
		/// are that rebridge's target.
		/// </summary>
		private BridgeConditionsSet _originalBridgeConditions;
		private DisplayGamutConditionsSet _originalDisplayGamutConditions;
		/// <summary>
		/// False while bridging for the export and true while bridging back to the original
		/// conditions, so the bridge status handler knows which step just finished.
		/// </summary>
		private bool _isRebridgeRestoringState;
		/// <summary>
		/// Plugin result held across the restoring rebridge so it can be passed to the caller once
		/// that rebridge completes.
		/// </summary>
		private AppExportCompleteEventPayload _exportPalettePluginResult;

		public AppExportStarter(IAppPluginExportActivityItemFactory appPluginExportActivityItemFactory, IPaletteColorDataLoader paletteColorDataLoader, ILogger logger,
			IPaletteExportSettingsFactory paletteExportSettingsFactory, IEventAggregatorWrapper eventAggregator, IDelegateHelper delegateHelper,
			IBridgeBackgroundWorkerManager bridgeBackgroundWorkerManager, IModelContextListModel modelContextListModel, ILocalizedStringUtility localizedStringUtility,
            IPaletteListModel paletteListModel, IAppPluginLoader appPluginLoader)
            : base(appPluginExportActivityItemFactory, paletteColorDataLoader, delegateHelper)
		{
	        _logger = logger;
	        _paletteExportSettingsFactory = paletteExportSettingsFactory;
	        _eventAggregator = eventAggregator;
	        _bridgeBackgroundWorkerManager = bridgeBackgroundWorkerManager;
	        _localizedStringUtility = localizedStringUtility;
	        _paletteListModel = paletteListModel;
	        // Only the primary context is kept; its display index, delta E tolerance and lighting
	        // spec are the fallbacks when the palette has no display-gamut conditions of its own.
	        _modelContext = modelContextListModel.PrimaryContext;

		    var spectralValuesPermissionProvider = appPluginLoader.LoadSinglePluginInstance<ISpectralValuesPermissionProvider>();
		    _canExportSpectralColorValues = spectralValuesPermissionProvider.CanExportSpectralColorValues;
		}

		public void BeginExportUsingPlugin(IAppExportPlugin appExportPlugin, IPalette palette, ColorExportTypes exportType, ColorSpaces colorSpace, IColorSpec lightingSpec,
			WorkflowRunState workflowRunState, string defaultFolderPath, Action<AppExportCompleteEventPayload> doneAction)
		{
			// The arguments are packed into one object because BeginInvoke takes a
			// single-parameter delegate; the private overload below unpacks them.
			_delegateHelper.BeginInvoke<ExportUsingPluginParameters>(ExportUsingPlugin, new ExportUsingPluginParameters
				{
					appExportPlugin = appExportPlugin,
					palette = palette,
					exportType = exportType,
                    colorSpace = colorSpace,
					lightingSpec = lightingSpec,
					workflowRunState = workflowRunState,
					defaultFolderPath = defaultFolderPath,
					doneAction = doneAction
				});
		}

		private void ExportUsingPlugin(ExportUsingPluginParameters exportParams)
		{
			ExportUsingPlugin(exportParams.appExportPlugin, exportParams.palette, exportParams.exportType, exportParams.colorSpace, exportParams.lightingSpec,
				exportParams.workflowRunState, exportParams.defaultFolderPath, exportParams.doneAction);
		}

        public void ExportUsingPlugin(IAppExportPlugin appExportPlugin, IPalette palette, ColorExportTypes exportType, ColorSpaces colorSpace, IColorSpec lightingSpec,
			WorkflowRunState workflowRunState, string defaultFolderPath, Action<AppExportCompleteEventPayload> doneAction)
		{
			RecreateActivityItem(appExportPlugin, palette);

	        var isBeingStartedForWorkflow = workflowRunState != null;
	        // A subclass may veto the export before any settings are built; the caller still gets
	        // a completion payload with false, so it is not left waiting.
	        if (!ProcessBeforeTryingToCreateExportSettings(defaultFolderPath, isBeingStartedForWorkflow))
	        {
		        ClearActivityItem();
		        _delegateHelper.Invoke(doneAction, new AppExportCompleteEventPayload(appExportPlugin.DisplayName, false));
		        return;
	        }

			CheckPaletteColorsLoaded(palette, false);

		    var isDependentPalette = _paletteListModel.IsDependentOrDerivedFromDependent(palette);
		    // A non-null result means the palette's current bridge state already supports the
		    // requested export type and color space, so no rebridging happens and the caller's
		    // callback goes to the plugin unchanged.
		    var paletteExportSettings = _paletteExportSettingsFactory.Create(palette, exportType, false, false, true, lightingSpec, isDependentPalette, colorSpace);
			if (paletteExportSettings != null)
			{
				appExportPlugin.BeginExportPalette(palette, paletteExportSettings, ActivityItem, workflowRunState, defaultFolderPath, doneAction);
				return;
			}

	        // From here on the request lives in fields, because the export resumes later from the
	        // bridge status event rather than in this call.
	        _appExportPlugin = appExportPlugin;
	        _palette = palette;
			_exportType = exportType;
			_colorSpace = colorSpace;
	        _lightingSpec = lightingSpec;
	        _workflowRunState = workflowRunState;
	        _defaultFolderPath = defaultFolderPath;
	        _doneAction = doneAction;
	        // Captured before SetAndBeginBridging changes the palette, so they describe its state
	        // before the export.
	        _originalBridgeConditions =  palette.BridgeConditions;
	        _originalDisplayGamutConditions = palette.DisplayGamutConditions;
			
            // Subscribing before bridging starts means the completion event of this bridging
            // cannot arrive before the handler is attached.
            RegisterListeners();
	        SetAndBeginBridging(palette, lightingSpec);
		}

        protected virtual bool ProcessBeforeTryingToCreateExportSettings(string defaultFolderPath, bool isBeingStartedForWorkflow)
	    {
	        return true;
	    }

        private void SetAndBeginBridging(IPalette palette, IColorSpec lightingSpec)
		{
	        int displayIndex;
	        IDeltaETolerance deltaETolerance;
	        IColorSpec originalLightingSpec;
			GetOriginalDisplayGamutSettingsToUse(out displayIndex, out deltaETolerance, out originalLightingSpec);

            // An Original export bridges to no target item, while other types keep the palette's
            // own bridge-to item; both condition sets use the caller's lighting spec.
            var exportBridgeToItem = _exportType == ColorExportTypes.Original ? null : palette.BridgeToItem;
            var bridgeConditions = new BridgeConditionsSet(exportBridgeToItem, deltaETolerance, lightingSpec);
			var displayGamutConditions = new DisplayGamutConditionsSet(displayIndex, deltaETolerance, lightingSpec);

            // Marks this bridging as the export step, so the status handler builds settings
            // instead of finishing.
            _isRebridgeRestoringState = false;
            _bridgeBackgroundWorkerManager.SetAndBeginBridging(palette, bridgeConditions, displayGamutConditions);
	    }

		/// <summary>
		/// Starts from the primary model context and replaces all three values with the palette's
		/// original display-gamut conditions when it had any.
		/// </summary>
		private void GetOriginalDisplayGamutSettingsToUse(out int displayIndex, out IDeltaETolerance deltaETolerance, out IColorSpec lightingSpec)
		{
	        displayIndex = _modelContext.DisplayIndex;
			deltaETolerance = _modelContext.SelectedDeltaETolerance;
			lightingSpec = _modelContext.SelectedLightingSpec;
			if (_originalDisplayGamutConditions != null)
			{
		        displayIndex = _originalDisplayGamutConditions.DisplayIndex;
				deltaETolerance = _originalDisplayGamutConditions.DeltaETolerance;
                lightingSpec = _originalDisplayGamutConditions.LightingSpec;
			}
	    }

		private void RegisterListeners()
	    {
            _eventAggregator.Subscribe<PaletteBridgeStatusChangedEventPayload>(OnPaletteBridgeStatusChanged);
	    }

		private void OnPaletteBridgeStatusChanged(PaletteBridgeStatusChangedEventPayload e)
		{
			// Ignores events for other palettes and events raised while bridge info is still
			// incomplete.
			if (!ReferenceEquals(e.Palette, _palette) || !e.Palette.IsBridgeInfoComplete)
			{
				return;
	        }

            // Export step finished means settings are built and the plugin starts; restore step
            // finished means the stored plugin result is delivered.
            if (!_isRebridgeRestoringState)
            {
                CreateSettingsAndBeginExportPalette();
            }
            else
            {
                OnExportPaletteCompleted(_exportPalettePluginResult);
            }
	    }

		private void UnregisterListeners()
		{
            _eventAggregator.Unsubscribe<PaletteBridgeStatusChangedEventPayload>(OnPaletteBridgeStatusChanged);
	    }

        private void CreateSettingsAndBeginExportPalette()
		{
            var paletteExportSettings = _paletteExportSettingsFactory.Create(_palette, _exportType, false, false, true, _lightingSpec, false, _colorSpace);
			if (paletteExportSettings == null)
			{
                _logger.ErrorFormat("Even after rebridging, cannot generate export settings for {0} colors of color space {1}", _exportType, _colorSpace);
                // A generic message is used for a spectral color space without export permission,
                // or for Lab on a dependent or derived palette; any other case names the color
                // space in the message.
                if ((!_canExportSpectralColorValues && _colorSpace == ColorSpaces.Spectral) || (_colorSpace == ColorSpaces.Lab && _paletteListModel.IsDependentOrDerivedFromDependent(_palette)))
                {
                    ActivityItem.CompleteWithMessage(string.Format(Resources.AppExportStarter_FailedToCreateSettingsStatus_Generic, ActivityItem.DefaultFailedStatus, _palette.Name));
                }
                else
                {
                    ActivityItem.CompleteWithMessage(string.Format(Resources.AppExportStarter_FailedToCreateSettingsStatus_ColorSpace, ActivityItem.DefaultFailedStatus, _localizedStringUtility.GetLocalizedColorSpaceName(_colorSpace), _palette.Name));
                }
                ClearActivityItem();
				// Failure still goes through OnExportPaletteCompleted, so the palette is bridged
				// back and the caller receives a false result.
				OnExportPaletteCompleted(new AppExportCompleteEventPayload(_appExportPlugin.DisplayName, false));
	        }
			else
			{
				// The plugin calls back into OnExportPaletteCompleted rather than the caller's
				// action, so restoration can run before the caller hears of the result.
				_appExportPlugin.BeginExportPalette(_palette, paletteExportSettings, ActivityItem, _workflowRunState, _defaultFolderPath, OnExportPaletteCompleted);
			}
	    }

		private void OnExportPaletteCompleted(AppExportCompleteEventPayload e)
		{
	        // Finishes at once when the palette's conditions equal those captured at the start, or
	        // when this call comes from the restore step; otherwise the palette is bridged back
	        // first.
	        if ((_palette.BridgeConditions.Equals(_originalBridgeConditions) && _palette.DisplayGamutConditions.Equals(_originalDisplayGamutConditions))
                || _isRebridgeRestoringState)
	        {
		        UnregisterListeners();
	        }
            else
            {
				_exportPalettePluginResult = e;

				int displayIndex;
				IDeltaETolerance deltaETolerance;
				IColorSpec lightingSpec;
				GetOriginalDisplayGamutSettingsToUse(out displayIndex, out deltaETolerance, out lightingSpec);

                // If the palette had no original conditions, defaults come from
                // GetOriginalDisplayGamutSettingsToUse, with no bridge-to item.
                var bridgeConditions = _originalBridgeConditions ?? new BridgeConditionsSet(null, deltaETolerance, lightingSpec);
                var displayGamutConditions = _originalDisplayGamutConditions ?? new DisplayGamutConditionsSet(displayIndex, deltaETolerance, lightingSpec);
				
				_isRebridgeRestoringState = true;
                _bridgeBackgroundWorkerManager.SetAndBeginBridging(_palette, bridgeConditions, displayGamutConditions);
				
                // The result is delivered later, when the restore bridging raises its status event
                // and re-enters this method with the stored payload.
                return;
            }

	        _palette = null;
	        _exportPalettePluginResult = null;
            // The callback field is cleared before the call, so no request is pending on this
            // starter while the caller's code runs.
            var doneActionCopy = _doneAction;
            _doneAction = null;
	        _delegateHelper.Invoke(doneActionCopy, e);
		}

		/// <summary>
		/// Carries the arguments of BeginExportUsingPlugin through the single-parameter deferred
		/// call.
		/// </summary>
		private class ExportUsingPluginParameters
		{
			public IAppExportPlugin appExportPlugin;
			public IPalette palette;
			public ColorExportTypes exportType;
			public ColorSpaces colorSpace;
			public IColorSpec lightingSpec;
			public WorkflowRunState workflowRunState;
			public string defaultFolderPath;
			public Action<AppExportCompleteEventPayload> doneAction;
		}
	}
}
