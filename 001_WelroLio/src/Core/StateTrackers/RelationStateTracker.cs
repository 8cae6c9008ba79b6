/*
 * Keeps four observable lists of related palettes (harmony, variations, similar and user
 * variations) for the color selected in the palette tracker; a background relation worker fills
 * them. Whenever that color changes, or its AutoColorValues change, the lists are cleared through
 * the dispatcher. The worker is then reconfigured for the new color and for the relation mode the
 * relations panel is showing, and is either started or, if still running, cancelled. After a
 * cancelled run, the WorkComplete handler starts the worker again. Results that arrive for any
 * color other than the current one are discarded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Relations;
using WelroLio.Core.TaskProcessing;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.UI.Dialogs;
using StructureMap;
using WelroLio.UI.Models;

namespace WelroLio.Core.StateTrackers
{
    public class RelationStateTracker : ViewModelBase, IRelationStateTracker
    {
        private IPaletteStateTracker _paletteStateTracker;
        private IRelationsPanel _relationsPanel;
        private IRelationBackgroundWorker _relationBackgroundWorker;
        private readonly IUserVariationRelationWorker _userVariationRelationWorker;
        private IDispatcherWrapper _dispatcherWrapper;

        private Color _currentSourceColor;
        private ObservableCollection<Palette> _harmonyPalettes;
        private ObservableCollection<Palette> _variationsPalettes;
        private ObservableCollection<Palette> _userVariationsPalettes;
        private ObservableCollection<Palette> _similarPalettes;

        [DefaultConstructor]
        public RelationStateTracker(IPaletteStateTracker paletteStateTracker, IRelationsPanel relationsPanel, IDispatcherWrapper dispatcherWrapper)
        {
            // The constructor marked DefaultConstructor resolves each relation worker from the
            // container and hands the worker a map from mode to worker. The user-variation worker
            // is also kept in a field, because HasUserVariationsPalettes queries it.
            _userVariationRelationWorker = InjectionContainerHolder.GetInstance<IUserVariationRelationWorker>();
            IRelationBackgroundWorker workerBase = InjectionContainerHolder.GetInstanceWith<IRelationBackgroundWorker, Dictionary<RelationModes, IRelationWorker>>(
                new Dictionary<RelationModes, IRelationWorker>()
                {
                    { RelationModes.Harmony, InjectionContainerHolder.GetInstance<IHarmonyRelationWorker>() },
                    { RelationModes.Variations, InjectionContainerHolder.GetInstance<IVariationRelationWorker>() },
                    { RelationModes.Similar, InjectionContainerHolder.GetInstance<ISimilarRelationWorker>() },
                    { RelationModes.UserVariations, _userVariationRelationWorker }
                });

            Init(paletteStateTracker, relationsPanel, workerBase, dispatcherWrapper);
        }

        /// <summary>
        /// With this constructor _userVariationRelationWorker stays null, and
        /// HasUserVariationsPalettes checks for that.
        /// </summary>
        public RelationStateTracker(IPaletteStateTracker paletteStateTracker, IRelationsPanel relationsPanel, IRelationBackgroundWorker relationBackgroundWorker, IDispatcherWrapper dispatcherWrapper)
        {
            Init(paletteStateTracker, relationsPanel, relationBackgroundWorker, dispatcherWrapper);
        }

        private void Init(IPaletteStateTracker paletteStateTracker, IRelationsPanel relationsPanel, IRelationBackgroundWorker relationBackgroundWorker, IDispatcherWrapper dispatcherWrapper)
        {
            _paletteStateTracker = paletteStateTracker;
            _relationsPanel = relationsPanel;
            _relationBackgroundWorker = relationBackgroundWorker;
            _dispatcherWrapper = dispatcherWrapper;
            // Handlers are attached before OnColorChanged runs at the end of Init, because that
            // call may already start the worker.
            _relationBackgroundWorker.RelationPaletteComplete += OnRelationPaletteComplete;
            _relationBackgroundWorker.WorkComplete += OnWorkComplete;
            _paletteStateTracker.PropertyChanged += OnPropertyChanged;
            // The collections are created only here and are never replaced, so bindings to the
            // four list properties stay valid; OnColorChanged only clears them.
            _harmonyPalettes = new ObservableCollection<Palette>();
            _variationsPalettes = new ObservableCollection<Palette>();
            _userVariationsPalettes = new ObservableCollection<Palette>();
            _similarPalettes = new ObservableCollection<Palette>();
            OnColorChanged();
        }

        /// <summary>
        /// Detaches every handler attached in Init, plus the one on the current source color.
        /// </summary>
        protected override void OnDispose()
        {
            _relationBackgroundWorker.RelationPaletteComplete -= OnRelationPaletteComplete;
            _relationBackgroundWorker.WorkComplete -= OnWorkComplete;
            _paletteStateTracker.PropertyChanged -= OnPropertyChanged;
            UnsubscribeFromCurrentColorEvents();
        }

        private void OnRelationPaletteComplete(Color sourceColor, RelationModes mode, Palette palette)
        {
            // A palette computed for a color that has since been replaced is dropped, as is a null
            // palette.
            if (sourceColor != _currentSourceColor || palette == null)
            {
                return;
            }

            // The add runs through the dispatcher wrapper, the same path the clearing in
            // OnColorChanged uses.
            _dispatcherWrapper.SafeDispatch(() =>
                                                {
                                                    switch (mode)
                                                    {
                                                        case RelationModes.Harmony:
                                                            _harmonyPalettes.Add(palette);
                                                            break;
                                                        case RelationModes.Variations:
                                                            _variationsPalettes.Add(palette);
                                                            break;
                                                        case RelationModes.Similar:
                                                            _similarPalettes.Add(palette);
                                                            break;
                                                        case RelationModes.UserVariations:
                                                            _userVariationsPalettes.Add(palette);
                                                            // Only this list raises HasUserVariationsPalettes,
                                                            // because that property reads this list's count.
                                                            NotifyPropertyChanged("HasUserVariationsPalettes");
                                                            break;
                                                        default:
                                                            // An unknown mode throws inside the dispatched
                                                            // action rather than in this handler.
                                                            throw new ArgumentException("Unhandled relation mode");
                                                    }
                                                });
        }

        private void OnWorkComplete(IBackgroundWorkerBase backgroundWorkerBase)
        {
            // A cancel is requested only by OnColorChanged when the worker was running. When that
            // run ends, the worker is restarted with the configuration already set for the new
            // color. It is not restarted if the current color is now null.
            if (_relationBackgroundWorker.WasCancelled && _currentSourceColor != null)
            {
                _relationBackgroundWorker.BeginRun();
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Color")
            {
                OnColorChanged();
            }
        }

        private void OnColorChanged()
        {
            // Detach from the old color before the field is overwritten; otherwise the old color
            // would keep triggering rebuilds.
            UnsubscribeFromCurrentColorEvents();
            _dispatcherWrapper.SafeDispatch(() =>
                                                {
                                                    _harmonyPalettes.Clear();
                                                    _variationsPalettes.Clear();
                                                    _userVariationsPalettes.Clear();
                                                    _similarPalettes.Clear();
                                                });
            _currentSourceColor = _paletteStateTracker.Color;
            if (_currentSourceColor != null)
            {
                // Configure is called only when a color exists. With a null color the worker keeps
                // its earlier configuration.
                _relationBackgroundWorker.Configure(_relationsPanel.GetCurrentlyVisibleRelationMode(), _currentSourceColor, _paletteStateTracker.Palette, _paletteStateTracker.SystemPalettes, _paletteStateTracker.UserPalettes);
                _currentSourceColor.PropertyChanged += OnSourceColorPropertyChanged;
            }
            // A running worker is cancelled instead of started. OnWorkComplete then sees
            // WasCancelled and calls BeginRun.
            if (_relationBackgroundWorker.IsRunning)
            {
                _relationBackgroundWorker.BeginCancel();
            }
            else
            {
                _relationBackgroundWorker.BeginRun();
            }
        }

        private void UnsubscribeFromCurrentColorEvents()
        {
            if (_currentSourceColor != null)
            {
                _currentSourceColor.PropertyChanged -= OnSourceColorPropertyChanged;
            }
        }

        private void OnSourceColorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change to the color's computed values is handled like a new color: lists are
            // cleared and relations recomputed.
            if (e.PropertyName == "AutoColorValues")
            {
                OnColorChanged();
            }
        }

        public ObservableCollection<Palette> HarmonyPalettes
        {
            get { return _harmonyPalettes; }
        }

        public ObservableCollection<Palette> VariationsPalettes
        {
            get { return _variationsPalettes; }
        }

        public ObservableCollection<Palette> UserVariationsPalettes
        {
            get { return _userVariationsPalettes; }
        }

        public ObservableCollection<Palette> SimilarPalettes
        {
            get { return _similarPalettes; }
        }

        public bool HasUserVariationsPalettes
        {
            // Can be true before any user-variation palette arrives, as long as the worker has
            // history colors. It is false when the list is empty and that worker is absent.
            get { return _userVariationsPalettes.Count > 0 || (_userVariationRelationWorker != null && _userVariationRelationWorker.HasHistoryColors); }
        }
	}
}
