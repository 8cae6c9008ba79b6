/*
 * Reacts to palette selection changes by unloading the colors of palettes selected earlier and by
 * retitling the main window. It keeps the previously selected palettes in selection order. On each
 * change the new palette moves to the end, and older entries are unloaded while the list holds at
 * least MaxPalettesToKeepLoaded of them, skipping any palette still selected in a context or being
 * saved. Palettes removed from or replaced in the palette list are dropped from this history.
 * Removal events come through the delayed subscriber, so they are only forwarded after all initial
 * palettes have loaded.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Events;
using WelroLio.Core.Utility;
using WelroLio.UI.Core;

namespace WelroLio.Core.Models
{
    [InjectedSingleton(AutoInstantiate = true)]
    public class PaletteSelectionChangedWatcher : IPaletteSelectionChangedWatcher
    {
        /// <summary>
        /// Unloading starts once the history holds this many entries, counted before the new
        /// selection is appended.
        /// </summary>
        private const int MaxPalettesToKeepLoaded = 3;
        private readonly IModelContextListModel _modelContextListModel;
        private readonly ILogger _logger;
        private readonly IPaletteSaveBackgroundWorkerManager _paletteSaveBackgroundWorkerManager;
        private readonly List<IPalette> _prevSelectedPalettes;
        private readonly IPaletteListModelDelayedSubscriber _paletteListModelDelayedSubscriber;
        private readonly IAppLevelModel _appLevelModel;
        private readonly IDispatcherWrapper _dispatcherWrapper;

        public PaletteSelectionChangedWatcher(
            IEventAggregatorWrapper eventAggregator,
            IModelContextListModel modelContextListModel,
            ILogger logger,
            IPaletteSaveBackgroundWorkerManager paletteSaveBackgroundWorkerManager,
            IPaletteListModelDelayedSubscriber paletteListModelDelayedSubscriber,
            IAppLevelModel appLevelModel,
            IDispatcherWrapper dispatcherWrapper)
        {
            _modelContextListModel = modelContextListModel;
            _logger = logger;
            _paletteSaveBackgroundWorkerManager = paletteSaveBackgroundWorkerManager;
            _paletteListModelDelayedSubscriber = paletteListModelDelayedSubscriber;
            _appLevelModel = appLevelModel;
            _dispatcherWrapper = dispatcherWrapper;
            RegisterListeners(eventAggregator);
            _prevSelectedPalettes = new List<IPalette>();
        }

        private void RegisterListeners(IEventAggregatorWrapper eventAggregator)
        {
            eventAggregator.Subscribe<PaletteSelectionChangedInContextEventPayload>(OnPaletteSelectionChangedInContext);
            eventAggregator.Subscribe<PaletteReplacedInListEventPayload>(OnPaletteReplacedInList);

            _paletteListModelDelayedSubscriber.DelayedSubscribe(null, null, OnPaletteRemovedFromList);
        }

        private void OnPaletteSelectionChangedInContext(PaletteSelectionChangedInContextEventPayload e)
        {
            IPalette palette = e.SelectedPalette;
            UnloadColorsForPreviousPalettes(palette);
            SetMainWindowTitle(e);
        }

        private void SetMainWindowTitle(PaletteSelectionChangedInContextEventPayload e)
        {
            // Only the primary model context sets the window title.
            if (!e.ModelContext.IsPrimary)
            {
                return;
            }

            // WPF windows may only be touched on their UI thread, so the title update is handed to
            // the dispatcher wrapper.
            _dispatcherWrapper.SafeDispatch(() =>
            {
                var window = Application.Current.MainWindow;
                if (window != null)
                {
                    // A null selection shows the app title alone; otherwise a palette named
                    // "Spring" and the title "App" give "Spring - App".
                    window.Title = e.SelectedPalette == null
                        ? _appLevelModel.Title
                        : string.Format("{0} - {1}", e.SelectedPalette.Name, _appLevelModel.Title);
                }
            });
        }

        private void UnloadColorsForPreviousPalettes(IPalette palette)
        {
            // The new selection is taken out first so it cannot be unloaded below and is not
            // listed twice when it is appended.
            _prevSelectedPalettes.Remove(palette);

            // The limit is rechecked on each pass because every unload shrinks the list. With a
            // limit of 3 and the history [A, B, C, D], A and B are unloaded, leaving two entries;
            // the loop stops, and the new palette is appended, giving three.
            for (var i = 0; i < _prevSelectedPalettes.Count; ++i)
            {
                if (_prevSelectedPalettes.Count < MaxPalettesToKeepLoaded)
                {
                    break;
                }

                var colorPalette = _prevSelectedPalettes[i];
                var isAssignedToContext = _modelContextListModel.HasModelContextWithSelectedPalette(colorPalette);
                // Palettes still selected in any context, or with a running save task, are skipped
                // and stay listed, so the list can grow past the limit.
                if (!isAssignedToContext && !_paletteSaveBackgroundWorkerManager.HasRunningTaskFor(colorPalette))
                {
                    _logger.DebugFormat("Unloading colors for previously selected palette [{0}]", colorPalette);
                    colorPalette.UnloadColors(false);
                    // RemoveAt shifts later entries down, so i is stepped back to revisit the same
                    // index.
                    _prevSelectedPalettes.RemoveAt(i);
                    --i;
                }
            }

            // A null selection is not recorded, but the unloading above still runs.
            if (palette != null)
            {
                _prevSelectedPalettes.Add(palette);
            }
        }

        private void OnPaletteRemovedFromList(PaletteRemovedFromListEventPayload e)
        {
            RemoveReferenceTo(e.Palette);
        }

        /// <summary>
        /// A replaced palette is dropped just like a removed one, so the old instance is neither
        /// kept referenced nor unloaded later.
        /// </summary>
        private void OnPaletteReplacedInList(PaletteReplacedInListEventPayload e)
        {
            RemoveReferenceTo(e.Palette);
        }

        private void RemoveReferenceTo(IPalette palette)
        {
            _prevSelectedPalettes.Remove(palette);
        }
    }
}
