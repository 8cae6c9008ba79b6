/*
 * Pairs a palette that has no local file yet with the model context it was selected in. When a
 * later save-finished event reports that palette with a local path, the watcher stores the path as
 * the last selected palette path in the options model. StoreLastPathWhenSaveIsCompleted writes the
 * pending pair and the event handler reads and clears it, both under one lock, so the two can run
 * on different threads. Only one pair is pending at a time, and a new call replaces it.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Events;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Models
{
    /// <summary>
    /// This record watches for the user to save a palette, particularly for the first time, then saves the
    /// last selected palette selection accordingly.
    /// </summary>
    [InjectedSingleton]
    public class PaletteSaveCompletedWatcher : IPaletteSaveCompletedWatcher
    {
        private readonly IOptionsModel _optionsModel;
        private readonly ILogger _logger;
        private readonly object _lockObject = new object();

        private IModelContext _modelContext;
        private IPalette _palette;

        public PaletteSaveCompletedWatcher(IOptionsModel optionsModel, IEventAggregatorWrapper eventAggregator, ILogger logger)
        {
            _optionsModel = optionsModel;
            _logger = logger;
            RegisterListeners(eventAggregator);
        }

        private void RegisterListeners(IEventAggregatorWrapper eventAggregator)
        {
            eventAggregator.Subscribe<PaletteSaveStatusChangedEventPayload>(OnPaletteSaveStatusChanged);
        }

        /// <summary>
        /// A palette that already has a local path is ignored and leaves any pending pair
        /// untouched.
        /// </summary>
        public void StoreLastPathWhenSaveIsCompleted(IModelContext modelContext, IPalette palette)
        {
            if (!string.IsNullOrEmpty(palette.LocalDataFilePath))
            {
                return;
            }

            lock (_lockObject)
            {
                _modelContext = modelContext;
                _palette = palette;
            }
        }

        private void OnPaletteSaveStatusChanged(PaletteSaveStatusChangedEventPayload e)
        {
            // Events with IsSaving set mark a save in progress; only the end of a save is handled.
            if (e.IsSaving)
            {
                return;
            }

            IPalette savedPalette;
            string localDataPath;
            lock (_lockObject)
            {
                savedPalette = e.ResultPalette;
                localDataPath = savedPalette.LocalDataFilePath;
                // The pending pair is kept on this path, so a later save that does produce a path
                // can still be recorded.
                if (string.IsNullOrEmpty(localDataPath))
                {
                    _logger.ErrorFormat("Cannot save null or empty last selected path for palette [{0}]",
                        savedPalette);
                    return;
                }

                // Only remember the saved palette if its the same as the last selected one and the selected context
                // still points to it.
                if (_modelContext == null
                    || _palette == null
                    || _palette != savedPalette
                    || _modelContext.SelectedPalette != savedPalette
                    || _optionsModel.LastSelectedPaletteDataPath == localDataPath)
                {
                    return;
                }
                // Reached only when the saved palette is the pending one, is still selected in the
                // pending context, and has a path that differs from the stored one. Every early
                // return above keeps the pending pair.
                _optionsModel.LastSelectedPaletteDataPath = localDataPath;
                _logger.DebugFormat("Remembered last selected palette [{0}] after its initial save was complete.",
                    savedPalette);
                _modelContext = null;
                _palette = null;
            }
        }
    }
}
