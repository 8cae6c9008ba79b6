/*
 * Runs a set of relation workers, one per relation mode, in the background and reports each
 * palette they produce. Configure stores the source color, start mode, parent palette and
 * similar-search lists. PrepareForRun passes them to every worker and resets the count. DoWork
 * then calls the current mode's worker repeatedly, reporting each result, and moves to the next
 * configured mode once that worker reports completion. Each report reaches RelationPaletteComplete
 * subscribers through the delegate helper.
 */
using System.Collections.Generic;
using System.ComponentModel;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.TaskProcessing;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Relations
{
    public class RelationBackgroundWorker : BackgroundWorkerBase, IRelationBackgroundWorker
    {
        public event System.Action<Color, RelationModes, Palette> RelationPaletteComplete;
        private readonly Dictionary<RelationModes, IRelationWorker> _relationWorkers;
        private readonly int _totalPossibleModes;
        private Color _sourceColor;
        private RelationModes _firstMode;
        private Palette _parentPalette;
        /// <summary>
        /// One or more palette lists, passed only to the Similar worker; Configure requires at
        /// least one whenever that worker exists.
        /// </summary>
        private IList<Palette>[] _similarSearchPalettes;
        /// <summary>
        /// Number of modes whose workers have finished in the current run; the run ends when it
        /// equals the number of configured workers.
        /// </summary>
        private int _processedModeCount;

        private class ReportProgressUserData
        {
            public ReportProgressUserData(Color sourceColor, RelationModes currentMode, Palette resultPalette)
            {
                SourceColor = sourceColor;
                CurrentMode = currentMode;
                ResultPalette = resultPalette;
            }

            public Color SourceColor { get; private set; }
            public RelationModes CurrentMode { get; private set; }
            public Palette ResultPalette { get; private set; }
        }

        public RelationBackgroundWorker(IDelegateHelper delegateHelper, Dictionary<RelationModes, IRelationWorker> relationWorkers)
            : base(delegateHelper)
        {
            _relationWorkers = relationWorkers;
            // Count of all RelationModes values, used as the wrap-around point when stepping
            // through modes by their integer value.
            _totalPossibleModes = Enum<RelationModes>.GetValues().Count;
        }

        public void Configure(RelationModes firstMode, Color sourceColor, Palette parentPalette, params IList<Palette>[] similarSearchPalettes)
        {
            _sourceColor = sourceColor;
            _firstMode = firstMode;

            // The start mode must have a worker, otherwise DoWork's dictionary lookup would fail
            // on the first pass.
            if (!_relationWorkers.ContainsKey(_firstMode))
            {
                throw new System.ArgumentException("The specified start mode does not exist in the configured workers collection.");
            }

            _parentPalette = parentPalette;
            _similarSearchPalettes = similarSearchPalettes;
            if (_relationWorkers.ContainsKey(RelationModes.Similar))
            {
                if (_similarSearchPalettes.Length < 1)
                {
                    throw new System.ArgumentException("Have to specify at least 1 list of similar search palettes.");
                }
            }
        }

        /// <summary>
        /// Resets the finished count so the same instance can run again, and reconfigures every
        /// worker with the current source color and parent palette.
        /// </summary>
        protected override void PrepareForRun()
        {
            _processedModeCount = 0;

            foreach (var worker in _relationWorkers.Values)
            {
                worker.Configure(_sourceColor, _parentPalette);
            }

            if (_relationWorkers.ContainsKey(RelationModes.Similar))
            {
                _relationWorkers[RelationModes.Similar].ConfigureSupportingPalettes(_similarSearchPalettes);
            }
        }

        protected override void DoWork(DoWorkEventArgs e)
        {
            var sourceColor = _sourceColor;
            var relationMode = _firstMode;

            // A worker may need several DoWork calls before IsWorkComplete, and each call's
            // palette is reported, so one mode can produce several reports. Cancellation is
            // checked before each call.
            while (!IsTaskComplete())
            {
                if (CheckCancellation(e))
                {
                    return;
                }
                IRelationWorker relationWorker = _relationWorkers[relationMode];
                var resultPalette = relationWorker.DoWork();
                // The progress percentage is always 0; the color, mode and palette travel in the
                // user state object instead.
                Worker.ReportProgress(0, new ReportProgressUserData(sourceColor, relationMode, resultPalette));
                if (relationWorker.IsWorkComplete)
                {
                    AdvanceCurrentMode(ref relationMode);
                }
            }
        }

        private bool IsTaskComplete()
        {
            return (_processedModeCount == _relationWorkers.Count);
        }

        protected override void ReportProgressChanged(object userState)
        {
            var reportProgressUserData = (ReportProgressUserData)userState;
            var sourceColor = reportProgressUserData.SourceColor;
            var currentMode = reportProgressUserData.CurrentMode;
            var resultPalette = reportProgressUserData.ResultPalette;
            _delegateHelper.Invoke(RelationPaletteComplete, sourceColor, currentMode, resultPalette);
        }

        /// <summary>
        /// Counts the finished mode, then steps to the next mode by integer value, wrapping to 0,
        /// until it reaches a mode that has a worker. For example, with five modes, workers for 1,
        /// 3 and 4, and start mode 3: after 3 comes 4; after 4 the value 5 wraps to 0, which has no
        /// worker, so 1 follows; after 1 the count reaches 3 and it returns without stepping.
        /// </summary>
        private void AdvanceCurrentMode(ref RelationModes currentMode)
        {
            _processedModeCount++;
            if (IsTaskComplete())
            {
                return;
            }

            do
            {
                int intCurrentMode = (int)currentMode;
                intCurrentMode++;
                if (intCurrentMode == _totalPossibleModes)
                {
                    intCurrentMode = 0;
                }
                currentMode = (RelationModes)intCurrentMode;
            } while (!_relationWorkers.ContainsKey(currentMode));
        }
    }
}
