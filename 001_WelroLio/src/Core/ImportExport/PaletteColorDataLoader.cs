/*
 * Loads a palette's color data from file storage and reports each load status change through the
 * event aggregator. LoadColors is the core path: it marks the palette Started, reads colors under
 * a lock on the palette, then either checks stored display values in place or requests a rebridge,
 * and finally republishes the status. CheckColorsAreLoaded decides whether a load is needed at
 * all, builds gamut conditions from a model context, and runs LoadColors directly or through
 * BeginLoadColors. The palette object is the lock shared by loading, load-state checks and
 * file-data loading.
 */
using System;
using WelroLio.Core.Bridging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.Events;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;
using WelroLio.Core.Interop;

namespace WelroLio.Core.ImportExport
{
    [InjectedSingleton]
	public class PaletteColorDataLoader : IPaletteColorDataLoader
	{
		private readonly IEventAggregatorWrapper _eventAggregator;
        private readonly IDelegateHelper _delegateHelper;
        private readonly IFileImporterExporter _fileImporterExporter;
        private readonly IDisplayColorPaletteChecker _displayColorPaletteChecker;
        private readonly IBridgeGamutUtility _bridgeGamutUtility;
        private readonly ILogger _logger;
        private readonly IAppExportPluginProvider _appExportPluginProvider;

		public PaletteColorDataLoader(IEventAggregatorWrapper eventAggregator, IDelegateHelper delegateHelper, IFileImporterExporter fileImporterExporter, IDisplayColorPaletteChecker displayColorPaletteChecker, IBridgeGamutUtility bridgeGamutUtility, ILogger logger, IAppExportPluginProvider appExportPluginProvider)
		{
			_eventAggregator = eventAggregator;
            _delegateHelper = delegateHelper;
            _fileImporterExporter = fileImporterExporter;
            _displayColorPaletteChecker = displayColorPaletteChecker;
            _bridgeGamutUtility = bridgeGamutUtility;
	        _logger = logger;
            _appExportPluginProvider = appExportPluginProvider;
		}

		public void LoadColors(IPalette palette,
                               DisplayGamutConditionsSet displayGamutConditions,
                               BridgeGamutConditionsSet bridgeGamutConditions,
                               bool shouldLoadTintColors)
		{
		    _logger.InfoFormat("Starting to load colors with{0} tints for palette [{1}]",
		                       shouldLoadTintColors ? string.Empty : "out",
		                       palette);
		    // Started is published before the lock is taken, so observers and CheckColorsAreLoaded
		    // see a load in progress even while this thread waits for the palette lock.
		    SetAndPublishStatus(palette, ColorLoadOperationStatuses.Started);

			bool colorsLoaded;
		    lock (palette)
			{
				colorsLoaded = _fileImporterExporter.LoadColorData(palette, shouldLoadTintColors);
			}

		    // On failure the status goes back to NotStarted rather than staying Started, so a
		    // later CheckColorsAreLoaded call loads again instead of waiting for a load that is
		    // not running.
		    if (!colorsLoaded)
		    {
                _logger.InfoFormat("Unable to load colors for palette [{0}]", palette);
		        SetAndPublishStatus(palette, ColorLoadOperationStatuses.NotStarted);
                return;
		    }

		    if (displayGamutConditions != null && palette.Status != PaletteStatus.Expired)
		    {
				// A lighting spec equal to the default file storage spec means the stored display
				// values can be checked in place; any other spec needs colors recomputed, so a
				// rebridge request is published with the palette's bridge target. That branch
				// reads bridgeGamutConditions, so it must be non-null whenever
				// displayGamutConditions is given.
				var defaultSpecOverrideRequested = displayGamutConditions.LightingSpec == ColorSpecListModel.DefaultFileStorageSpec;
				if (defaultSpecOverrideRequested)
					CheckForCurrentDisplayValues(palette, displayGamutConditions, bridgeGamutConditions);					
		        else
		        {
                    _eventAggregator.Publish(new RebridgePaletteRequestedEventPayload(palette, new BridgeConditionsSet(palette.BridgeToItem, bridgeGamutConditions.DeltaETolerance, bridgeGamutConditions.LightingSpec), displayGamutConditions));
				}
			}

            _logger.InfoFormat("Loaded {0} colors with{1} tints for palette [{2}]", palette.Colors.Count, shouldLoadTintColors ? string.Empty : "out", palette);
            // Republishes whatever status the palette now holds so listeners see the load's
            // outcome; if nothing changed it during the load, it is still Started.
            SetAndPublishStatus(palette, palette.ColorsLoadedStatus);
		}

        private void CheckForCurrentDisplayValues(IPalette palette, DisplayGamutConditionsSet displayGamutConditions, BridgeGamutConditionsSet bridgeGamutConditions)
        {
            // Exceptions are logged and swallowed so a failed check does not stop LoadColors from
            // publishing its final status.
            try
            {
                _displayColorPaletteChecker.CheckForCurrentDisplayValues(palette, displayGamutConditions);
                if (palette.HasBridgeToItem)
                {
                    _bridgeGamutUtility.SetIsBridgeColorOutOfGamut(palette.Colors, bridgeGamutConditions);
                    palette.IsBridgeInfoComplete = true;
                    _eventAggregator.Publish(new PaletteBridgeStatusChangedEventPayload(palette, false));
                }
            }
            catch (Exception ex)
            {
                _logger.ErrorFormat("Error checking for current display values in palette [{0}]:{1}{2}", palette, Environment.NewLine, ex);
            }
        }

        /// <summary>
        /// Sets the status and publishes an event carrying the palette, from which listeners read
        /// the new value; the upgrade inside AreColorsLoaded bypasses this and is not announced.
        /// </summary>
        private void SetAndPublishStatus(IPalette palette, ColorLoadOperationStatuses statusToSet)
        {
            palette.ColorsLoadedStatus = statusToSet;
            _eventAggregator.Publish(new PaletteColorsLoadStatusChangedEventPayload(palette));
        }

	    public void BeginLoadColors(IPalette palette,
                                    DisplayGamutConditionsSet displayGamutConditions,
                                    BridgeGamutConditionsSet bridgeGamutConditions,
                                    bool shouldLoadTintColors)
	    {
            // Queues LoadColors through the delegate helper and returns at once; the caller learns
            // of progress only through the published status events.
            _delegateHelper.BeginInvoke<IPalette, DisplayGamutConditionsSet, BridgeGamutConditionsSet, bool>(LoadColors,
                                                                                                             palette,
                                                                                                             displayGamutConditions,
                                                                                                             bridgeGamutConditions,
                                                                                                             shouldLoadTintColors);
	    }

	    /// <summary>
	    /// Counts a palette as loaded only after a completed load; with checkTintsAreLoaded false a
	    /// solids-only load also counts. Example: status CompletedSolidsOnly, tints checked, tints
	    /// not required by the export plugins: the status becomes CompletedSolidsAndTints and true
	    /// is returned.
	    /// </summary>
	    public bool AreColorsLoaded(IPalette palette, bool checkTintsAreLoaded = true)
	    {
            lock (palette)
	        {
                if (checkTintsAreLoaded && palette.ColorsLoadedStatus == ColorLoadOperationStatuses.CompletedSolidsOnly && !_appExportPluginProvider.AreTintsRequired)
                {
                    // If we've loaded palette w/o tints and now we're in a mode where
                    //we're no longer required, then set to complete and consider it loaded.
                    palette.ColorsLoadedStatus = ColorLoadOperationStatuses.CompletedSolidsAndTints;
                    return true;
                }
                return palette.ColorsLoadedStatus == ColorLoadOperationStatuses.CompletedSolidsAndTints ||
                       (!checkTintsAreLoaded && palette.ColorsLoadedStatus == ColorLoadOperationStatuses.CompletedSolidsOnly);
	        }
	    }

        /// <summary>
        /// Returns true only when colors were already loaded or the palette is expired with a model
        /// context; every path that starts or waits for a load returns false, so callers re-check
        /// or listen for status events.
        /// </summary>
        public bool CheckColorsAreLoaded(IPalette palette, IModelContext modelContext, IColorSpec lightingSpec = null, bool checkTintsAreLoaded = true, bool shouldLoadAsync = false)
        {
            if (AreColorsLoaded(palette, checkTintsAreLoaded))
                return true;

            if (palette.Status == PaletteStatus.Expired && modelContext != null)
            {
                // Expired palettes are not read from file; publishing Started then
                // CompletedSolidsAndTints lets listeners see a full load cycle anyway.
                _logger.DebugFormat("Notifying system of loading colors for expired palette [{0}], although this is being skipped", palette);
                SetAndPublishStatus(palette, ColorLoadOperationStatuses.Started);
                SetAndPublishStatus(palette, ColorLoadOperationStatuses.CompletedSolidsAndTints);
                return true;
            }

            // A load is already running elsewhere. Synchronous callers poll every 100 ms until the
            // status leaves Started, then return false without re-checking; asynchronous callers
            // return at once.
            if (palette.ColorsLoadedStatus == ColorLoadOperationStatuses.Started)
            {
                while (!shouldLoadAsync && palette.ColorsLoadedStatus == ColorLoadOperationStatuses.Started)
                    System.Threading.Thread.Sleep(100);
                return false;
            }
            
            BridgeGamutConditionsSet bridgeGamutConditions = null;
            DisplayGamutConditionsSet displayGamutConditions = null;
            // Without a model context both condition sets stay null, so LoadColors reads colors
            // but skips display and bridge checks. An explicit lightingSpec overrides the
            // context's selected one.
            if (modelContext != null)
            {
                lightingSpec = lightingSpec ?? modelContext.SelectedLightingSpec;
                displayGamutConditions = new DisplayGamutConditionsSet(modelContext.DisplayIndex, modelContext.SelectedDeltaETolerance, lightingSpec);
                bridgeGamutConditions = new BridgeGamutConditionsSet(modelContext.SelectedDeltaETolerance, lightingSpec);
            }

    		if (shouldLoadAsync)
	        {
                BeginLoadColors(palette, displayGamutConditions, bridgeGamutConditions, checkTintsAreLoaded);
                return false;
		    }

            LoadColors(palette, displayGamutConditions, bridgeGamutConditions, checkTintsAreLoaded);
		    return false;
        }

        /// <summary>
        /// File data is loaded only while its status is not Completed; the palette lock keeps two
        /// callers from loading it at the same time.
        /// </summary>
        public void CheckColorDataIsLoaded(IPalette palette)
        {
            lock (palette)
            {
                if (palette.ColorFileDataLoadStatus == OperationStatuses.Completed)
                    return;
                
                _fileImporterExporter.LoadColorFileData(palette);
            }
        }
    }
}
