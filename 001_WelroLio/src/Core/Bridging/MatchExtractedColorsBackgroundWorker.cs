/*
 * A background worker that replaces each color of a palette with the closest color from all
 * palettes sharing its context palette id. The match is cloned and keeps the extracted color's
 * source data. Configure fills only the _nextRun fields. PrepareForRun copies them into the fields
 * that DoWork and CompleteWork read, and it can also retain a display profile for converting RGB
 * to D50 Lab. CompleteWork releases that profile and posts the finish action with whether anything
 * matched.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Models;
using WelroLio.Core.TaskProcessing;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Bridging
{
    public class MatchExtractedColorsBackgroundWorker : PaletteBackgroundWorkerBase, IMatchExtractedColorsBackgroundWorker
    {
        /// <summary>
        /// When the cap is enforced, a match of 4.8 is kept and one of 5.2 is dropped. Exactly 5 is
        /// kept, because the test is strictly greater than.
        /// </summary>
        private const double MaxSimilarDeltaEToUse = 5;

        private readonly IPaletteListModel _paletteListModel;
        private readonly IPaletteColorDataLoader _paletteColorDataLoader;
        private readonly ISimilarUtility _similarUtility;
        private readonly IColorValueFactory _colorValueFactory; 
        private readonly IDisplayProfileReferenceModel _displayProfileReferenceModel;
        private readonly ILogger _logger;
        private readonly IDeltaEToleranceSelectionModel _deltaEToleranceSelectionModel;

		/// <summary>
		/// Settings waiting for the next run. They are copied over the active fields below in
		/// PrepareForRun.
		/// </summary>
		private IModelContext _nextRunModelContext;
        private Action<IPalette, bool> _nextRunFinishAction;
        private bool _nextRunCheckForD50LabValues;
        private bool _nextRunEnforceMaxDeltaE;

		private IModelContext _modelContext;
        private Action<IPalette, bool> _finishAction;
        private bool _checkForD50LabValues;
        private bool _enforceMaxDeltaE;

        /// <summary>
        /// Captured once per run, so the same display index is used for the RGB conversion and
        /// released in CompleteWork, even if the context's display changes.
        /// </summary>
        private int _retainedDisplayIndex;
        private int _colorsMatched;

        /// <summary>
        /// Static, so target-palette loading is serialized across all instances of this worker.
        /// </summary>
        private static readonly Object _lockObject = new object();

        public MatchExtractedColorsBackgroundWorker(IDelegateHelper delegateHelper, IPalette palette, IPaletteListModel paletteListModel, IPaletteColorDataLoader paletteColorDataLoader, ISimilarUtility similarUtility, IModelContextListModel modelContextListModel, IColorValueFactory colorValueFactory, IDisplayProfileReferenceModel displayProfileReferenceModel, ILogger logger) : base(delegateHelper, palette, logger)
        {
            _paletteListModel = paletteListModel;
            _paletteColorDataLoader = paletteColorDataLoader;
            _similarUtility = similarUtility;
            _colorValueFactory = colorValueFactory;
            _displayProfileReferenceModel = displayProfileReferenceModel;
            _logger = logger;
            _deltaEToleranceSelectionModel = modelContextListModel.PrimaryContext.DeltaEToleranceSelectionModel;
        }

        #region Public Members

        public void Configure(IModelContext modelContext, Action<IPalette, bool> finishAction, bool checkForD50LabValues, bool enforceMaxDeltaE)
        {
			_nextRunModelContext = modelContext;
            _nextRunFinishAction = finishAction;
            _nextRunCheckForD50LabValues = checkForD50LabValues;
            _nextRunEnforceMaxDeltaE = enforceMaxDeltaE;
        }

        #endregion

        #region PaletteBackgroundWorkerBase override

        /// <summary>
        /// Matches already used in this run, so each source color appears at most once in the
        /// result.
        /// </summary>
        private List<IColor> _mostSimilarColors;

        protected override void PrepareForRun()
        {
            _modelContext = _nextRunModelContext;
            _finishAction = _nextRunFinishAction;
            _checkForD50LabValues = _nextRunCheckForD50LabValues;
            _enforceMaxDeltaE = _nextRunEnforceMaxDeltaE;

            if (_checkForD50LabValues)
            {
                _retainedDisplayIndex = _modelContext.DisplayIndex;
                _displayProfileReferenceModel.RetainDisplayProfile(_retainedDisplayIndex);
            }

			_colorsMatched = 0;
        }

        protected override void DoWork(DoWorkEventArgs e)
        {
			IList<IPalette> palettes;
            lock (_lockObject)
            {
				// A null or empty context palette id gives no targets. Every color is then removed
				// and the error below is logged.
				palettes = String.IsNullOrEmpty(Palette.ContextPaletteObjectId) ? new List<IPalette>() : _paletteListModel.GetAllPalettesWithId(Palette.ContextPaletteObjectId);
                if (!EnsureAllColorsAreLoaded(e, palettes))
					return;
            }

            _mostSimilarColors = new List<IColor>();
            // Walks backwards, removing each color and re-inserting its clone at the same index.
            // For example, with [A,B,C]: C becomes C', B has no match and drops out, and A becomes
            // A', giving [A',C'] in the original order.
            for (var paletteColorIndex = Palette.Colors.Count - 1; paletteColorIndex >= 0; paletteColorIndex--)
			{
				// After a cancel, colors below the current index stay as the original extracted
				// colors.
				if (CheckCancellation(e))
					break;

				IColor color = Palette.Colors[paletteColorIndex];
                Palette.Colors.RemoveAt(paletteColorIndex);
				
				var colorValues = color.ColorValues;
				// Colors with RGB but no D50 Lab get a Lab value, computed through the retained
				// display, before the search runs.
				if (_checkForD50LabValues && !colorValues.HasD50Lab && colorValues.HasRgb)
				{
					var rgbValue = colorValues.Rgb;
					var displayRgbValue = _colorValueFactory.CreateDisplayRgb(ColorValueGenerated.No, rgbValue.R, rgbValue.G, rgbValue.B, _retainedDisplayIndex, ColorSpecListModel.DefaultD50ColorSpec);
					var d50Lab = _colorValueFactory.CreateD50Lab(displayRgbValue);
					colorValues.Add(d50Lab);
				}

				IColor mostSimilarColor;
                IPalette mostSimilarPalette;
                double actualDeltaE;

                _similarUtility.GetClosestColor(color, palettes, _deltaEToleranceSelectionModel.SelectedTolerance, ColorSpecListModel.DefaultD50ColorSpec, out mostSimilarColor, out mostSimilarPalette, out actualDeltaE);
                // With no match, or a match past the cap, the color stays removed.
                if (mostSimilarColor == null || (_enforceMaxDeltaE && actualDeltaE > MaxSimilarDeltaEToUse))
				    continue;

				// If two extracted colors find the same match, only the first one processed, which
				// is the later one in the list, keeps it.
				if (_mostSimilarColors.Contains(mostSimilarColor))
					continue;

				// The clone records its source palette id and keeps the extracted color's source
				// data, while its page fields are reset.
				var cloneColor = mostSimilarColor.Clone();
				cloneColor.OriginalPaletteObjectId = mostSimilarPalette.ObjectId;
				cloneColor.SourceData = color.SourceData;
            	cloneColor.PageNumber = 0;
				cloneColor.PageDescription = null;
				cloneColor.PageOffset = 0;
				Palette.Colors.Insert(paletteColorIndex, cloneColor);
                _mostSimilarColors.Add(mostSimilarColor);
				_colorsMatched++;
			}

            if (_mostSimilarColors.Count == 0)
                _logger.Error("Unable to match any extracted colors");
        }

        protected override void CompleteWork()
        {
            // Mirrors the retain in PrepareForRun, using the same stored index.
            if (_checkForD50LabValues)
            {
                _displayProfileReferenceModel.ReleaseDisplayProfile(_retainedDisplayIndex);
            }

			// The finish action is posted with the palette and true only if at least one color
			// matched.
			_delegateHelper.BeginInvoke(_finishAction, Palette, _colorsMatched != 0);
        }
		
		/// <summary>
		/// Returns false on cancellation, which stops DoWork before any matching. Target palettes
		/// are loaded in D50 with the full-load flag set, whatever the context's own color spec is.
		/// </summary>
		private bool EnsureAllColorsAreLoaded(DoWorkEventArgs e, IEnumerable<IPalette> palettes)
        {

			foreach (var aPalette in palettes)
			{
				if (CheckCancellation(e))
					return false;
				
				// Not using the model context's color spec here b/c we want D50 colors
                var colorSpec = ColorSpecListModel.DefaultD50ColorSpec;
                _paletteColorDataLoader.CheckColorsAreLoaded(aPalette, _modelContext, colorSpec, true);
			}

			return true;
		}

        #endregion
    }
}
