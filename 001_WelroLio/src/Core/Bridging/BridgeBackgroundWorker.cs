/*
 * Walks one palette's colors in batches on a background thread and bridges each color that has
 * color values, publishing one event per batch with the index range it covered. Configure only
 * stages conditions. PrepareForRun runs before the work starts: it freezes the staged conditions,
 * stamps them onto the palette under its lock, builds the bridge key and generator, and holds the
 * display profile and app quit. DoWork then alternates BridgeColors and NotifyOfBridgedColors
 * until no colors remain or a cancel is seen. FinishWork then releases those holds and reports the
 * outcome.
 */
using System;
using System.ComponentModel;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.Events;
using WelroLio.Core.Models;
using WelroLio.Core.TaskProcessing;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Bridging
{
    public class BridgeBackgroundWorker : PaletteBackgroundWorkerBase, IBridgeBackgroundWorker
    {
        /// <summary>
        /// Batch size used only when the palette reports no columns.
        /// </summary>
        public const int DefaultWorkLoadUnits = 10;
        /// <summary>
        /// The same tag goes to both SuspendQuit and ResumeQuit, which bracket each run.
        /// </summary>
        private const string AppQuitDebugSource = "bridging palette";
        #region member fields
        private readonly IEventAggregatorWrapper _eventAggregator;
        private readonly IBridgeInfoKeyProvider _bridgeInfoKeyProvider;
        private readonly IBridgeUtility _bridgeUtility;
        private readonly IBridgeGamutUtility _bridgeGamutUtility;
        private readonly ILogger _logger;
        private readonly IDisplayColorChecker _displayColorChecker;
        private readonly IDisplayProfileReferenceModel _displayProfileReferenceModel;
        private readonly IDateTimeUtility _dateTimeUtility;
        private readonly IAppQuitRequestTracker _appQuitRequestTracker;

        /// <summary>
        /// Staged by Configure and copied into the two current-run fields below only by
        /// PrepareForRun, so a later Configure call cannot change a run in progress.
        /// </summary>
        private BridgeConditionsSet _nextRunBridgeConditions;
        private DisplayGamutConditionsSet _nextRunDisplayGamutConditions;
        private BridgeConditionsSet _bridgeConditions;
        private DisplayGamutConditionsSet _displayGamutConditions;

        /// <summary>
        /// _currentIndex is the next palette position to read; _firstIndex and _lastIndex bound the
        /// positions the latest batch walked, and both are -1 before any batch.
        /// </summary>
        private int _currentIndex;
        private int _firstIndex;
        private int _lastIndex;
        /// <summary>
        /// Counts only colors with color values in the current batch; skipped colors advance
        /// _currentIndex but not this count.
        /// </summary>
        private int _colorsProcessed;
        private DateTime _timeStarted;
        private string _bridgeColorKeyToFind;
        private IBridgeInfoGenerator _bridgeInfoGenerator;
        private int _workLoadUnits;
        /// <summary>
        /// Forces display values to be rechecked for bridge colors that already exist. It becomes
        /// true whenever a bridge info is generated, and only a later Configure call lowers it
        /// again.
        /// </summary>
        private bool _shouldCheckForDisplayValues;
        #endregion

        public BridgeBackgroundWorker(IDelegateHelper delegateHelper, IPalette palette, IEventAggregatorWrapper eventAggregator, IBridgeInfoKeyProvider bridgeInfoKeyProvider, IBridgeUtility bridgeUtility, IBridgeGamutUtility bridgeGamutUtility, ILogger logger, IDisplayColorChecker displayColorChecker, IDisplayProfileReferenceModel displayProfileReferenceModel, IDateTimeUtility dateTimeUtility, IAppQuitRequestTracker appQuitRequestTracker)
            : base(delegateHelper, palette, logger)
        {
            _eventAggregator = eventAggregator;
            _bridgeInfoKeyProvider = bridgeInfoKeyProvider;
            _bridgeUtility = bridgeUtility;
            _bridgeGamutUtility = bridgeGamutUtility;
            _logger = logger;
            _displayColorChecker = displayColorChecker;
            _displayProfileReferenceModel = displayProfileReferenceModel;
            _dateTimeUtility = dateTimeUtility;
            _appQuitRequestTracker = appQuitRequestTracker;
        }

        /// <summary>
        /// This form leaves rechecking off until a bridge info has to be generated.
        /// </summary>
        public void Configure(BridgeConditionsSet bridgeConditions, DisplayGamutConditionsSet displayGamutConditions)
        {
            Configure(bridgeConditions, displayGamutConditions, false);
        }

        public void Configure(BridgeConditionsSet bridgeConditions, DisplayGamutConditionsSet displayGamutConditions, bool shouldAlwaysCheckForDisplayValues)
        {
            _nextRunBridgeConditions = bridgeConditions;
            _nextRunDisplayGamutConditions = displayGamutConditions;
            _shouldCheckForDisplayValues = shouldAlwaysCheckForDisplayValues;
        }

        protected override void PrepareForRun()
        {
            _currentIndex = 0;
            _firstIndex = -1;
            _lastIndex = -1;
            _colorsProcessed = 0;
            _timeStarted = _dateTimeUtility.Now;
            _bridgeConditions = _nextRunBridgeConditions;
            _displayGamutConditions = _nextRunDisplayGamutConditions;
            // Held until FinishWork, where the matching ResumeQuit is called.
            _appQuitRequestTracker.SuspendQuit(AppQuitDebugSource);

            _eventAggregator.Publish(new BridgeTaskWorkerStatusChangedEventPayload(true));
            bool hasBridgeToItem;
            // Conditions, the completion flag and the bridge-to check are handled together under
            // the palette lock; the HasBridgeToItem value captured here decides the whole run.
            lock (Palette)
            {
                Palette.BridgeConditions = _bridgeConditions;
                Palette.IsBridgeInfoComplete = false;
                hasBridgeToItem = Palette.HasBridgeToItem;
                Palette.DisplayGamutConditions = _displayGamutConditions;
            }
            PublishStatusChangedEvent();
            // With no bridge-to item, the key and the generator both stay null, and BridgeColors
            // then clears each color's key instead of bridging it.
            _bridgeColorKeyToFind = hasBridgeToItem ? _bridgeInfoKeyProvider.GenerateKey(_bridgeConditions) : null;
            _bridgeInfoGenerator = hasBridgeToItem ? _bridgeUtility.CreateBridgeInfoGenerator(_bridgeConditions) : null;
            // Released with the same display index in FinishWork.
            _displayProfileReferenceModel.RetainDisplayProfile(_displayGamutConditions.DisplayIndex);
            // Example: 12 columns give batches of 24 colors with values, and 0 columns fall back
            // to 10.
            _workLoadUnits = Palette.Columns > 0 ? Palette.Columns*2 : DefaultWorkLoadUnits;
        }

        private void PublishStatusChangedEvent()
        {
            _eventAggregator.Publish(new PaletteBridgeStatusChangedEventPayload(Palette, true));
        }

        /// <summary>
        /// Each pass publishes the finished batch and ends the run if no colors remain, then checks
        /// for a cancel. A cancel requested during the final batch therefore still ends as a
        /// completed run.
        /// </summary>
        protected override void DoWork(DoWorkEventArgs e)
        {
            BridgeColors();
            while (NotifyOfBridgedColors())
            {
                if (CheckCancellation(e))
                {
                    FinishWork(true);
                    return;
                }
                BridgeColors();
            }
        }

        /// <summary>
        /// Reads until the palette is exhausted or _workLoadUnits colors with values are done.
        /// Example: starting at 40 with 16 units, if positions 40 to 59 hold 16 colors with values
        /// and 4 without, the batch covers 40 to 59.
        /// </summary>
        private void BridgeColors()
        {
            _colorsProcessed = 0;
            _firstIndex = _currentIndex;
            // PrepareForRun made the run's key and generator; the palette's item may since have
            // been set by another thread.
            bool hasBridgeToItem = _bridgeInfoGenerator != null;
            try
            {
                while (_currentIndex < Palette.Colors.Count && _colorsProcessed < _workLoadUnits)
                {
                    IColor color = Palette.Colors[_currentIndex++];
                    if (!color.HasColorValues) continue;
                    _colorsProcessed++;
                    // The source color's display values are checked whether or not a bridge is
                    // wanted.
                    _displayColorChecker.CheckForDisplayValues(color, _displayGamutConditions);
                    if (!hasBridgeToItem)
                    {
                        color.BridgeInfoKey = null;
                        continue;
                    }
                    BridgeInfo bridgeInfo;
                    // An existing bridge info under this run's key is reused; only a missing one
                    // is generated and added to the color.
                    if (!color.BridgeInfos.TryGetValue(_bridgeColorKeyToFind, out bridgeInfo))
                    {
                        bridgeInfo = _bridgeInfoGenerator.GenerateAndAddBridgeInfo(color, _bridgeColorKeyToFind);
                        _shouldCheckForDisplayValues = true;
                    }
                    // A bridge color without a display gamut key is checked even when rechecking
                    // is off.
                    if (_shouldCheckForDisplayValues || !bridgeInfo.BridgeColor.DisplayColorValues.HasDisplayGamutInfoKey)
                    {
                        _displayColorChecker.CheckForDisplayValues(bridgeInfo.BridgeColor, _displayGamutConditions);
                    }
                    // The stored out-of-gamut answer is kept unless it is unknown, the tolerance
                    // is missing, or the tolerance is custom.
                    if (!bridgeInfo.IsBridgeOutOfGamut.HasValue || bridgeInfo.DeltaETolerance == null || bridgeInfo.DeltaETolerance.IsCustomTolerance)
                    {
                        bridgeInfo.IsBridgeOutOfGamut = _bridgeGamutUtility.IsBridgeColorOutOfGamut(color, bridgeInfo.BridgeColor, _bridgeConditions);
                    }
                    // Set last, so a color points at the key only after its bridge info and gamut
                    // flag are filled in.
                    color.BridgeInfoKey = _bridgeColorKeyToFind;
                }
            }
            catch
            {
                // A failed batch ends the run as a cancel would, so quit is resumed and the
                // profile and generator released; the base logs the error.
                FinishWork(true);
                throw;
            }
            // Not reached when the batch throws, so the range keeps the previous batch's values.
            _lastIndex = _currentIndex - 1;
        }

        /// <summary>
        /// Returns whether colors remain. When none remain, it finishes the run as complete, and
        /// DoWork's loop exits without a cancel check.
        /// </summary>
        private bool NotifyOfBridgedColors()
        {
            // A batch that met only colors without values publishes nothing.
            if (_colorsProcessed > 0)
            {
                _eventAggregator.Publish(new ColorsBridgedEventPayload(Palette, _firstIndex, _lastIndex));
            }
            bool thereIsMore = _currentIndex < Palette.Colors.Count;
            if (!thereIsMore)
            {
                FinishWork(false);
            }
            return thereIsMore;
        }

        /// <summary>
        /// Called on completion, on cancellation and on a failed batch, and frees what
        /// PrepareForRun took. Only a complete run marks the palette's bridge info complete and
        /// republishes its status; the worker-status event goes out in every case.
        /// </summary>
        private void FinishWork(bool wasCancelled)
        {
            TimeSpan timeElapsed = _dateTimeUtility.Now - _timeStarted;
            _logger.DebugFormat("Bridging palette [{0}] task {1} {2}.", Palette, wasCancelled ? "cancelled after" : "done in", timeElapsed);

            ReleaseBridgeInfoGenerator();
            _displayProfileReferenceModel.ReleaseDisplayProfile(_displayGamutConditions.DisplayIndex);
            _appQuitRequestTracker.ResumeQuit(AppQuitDebugSource);

            if (!wasCancelled)
            {
                lock (Palette)
                {
                    Palette.IsBridgeInfoComplete = true;
                }
                PublishStatusChangedEvent();

            }
            _eventAggregator.Publish(new BridgeTaskWorkerStatusChangedEventPayload(false));
            
        }
        private void ReleaseBridgeInfoGenerator()
        {
            if (_bridgeInfoGenerator != null)
            {
                _bridgeInfoGenerator.Dispose();
                // Clearing the field stops a second call from disposing the same generator again.
                _bridgeInfoGenerator = null;
            }
        }
    }
}
