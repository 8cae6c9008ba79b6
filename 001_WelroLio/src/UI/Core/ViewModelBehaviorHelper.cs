/*
 * Keeps registered view models disabled or hidden while certain states hold: palette colors
 * loading, palette bridging running, a bridge save in progress, or a filter applied in the primary
 * model context. Callers register a view model for a state. That state's event, received through
 * the event aggregator, then walks the state's list and raises or lowers per-view-model counters.
 * A view model is enabled or visible only while its counter is zero, so overlapping states
 * combine. Registration and event handling for a list are queued to a non-main thread and run
 * while holding that list as a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using WelroLio.Core.Bridging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Events;
using WelroLio.Core.Filter;
using WelroLio.Core.Models;
using WelroLio.UI.Models;

namespace WelroLio.UI.Core
{
    [InjectedSingleton]
    public class ViewModelBehaviorHelper : IViewModelBehaviorHelper
    {
        private readonly IDispatcherWrapper _dispatcherWrapper;
        /// <summary>
        /// One pair of counters per view model, shared by every state, so the states add up rather
        /// than overwrite each other's IsUIEnabled or IsUIVisible.
        /// </summary>
        private readonly Dictionary<IUIStateControllingViewModel, ViewModelCount> _viewModelItems;

        /// <summary>
        /// These lists are created on first registration; while one is still null, its event
        /// handler returns without queuing work.
        /// </summary>
        private List<IUIStateControllingViewModel> _disabledOnColorLoad;
        private List<IUIStateControllingViewModel> _disabledOnPaletteBridging;
        private List<IUIStateControllingViewModel> _disabledOnBridgeSaving;

        // As indicated by the name 'XXXOnFilterApplied', most of the *view models* in these lists need to be
        // disabled because a filter (search) is being applied. Although filtering applies to observable collections,
        // and even though all Collection objects are not necessarily *schema* filtered, they also need to be disabled
        // because they would still allow changes that a user can see even though they will be filtered after the 
        // action (search) is done.
        private List<IModelContextBasedViewModel> _disabledOnFilterApplied;
        /// <summary>
        /// Makes filter handling idempotent: repeated apply events count once until a reset clears
        /// it.
        /// </summary>
        private bool _areViewModelsProcessedForFilter;
        private List<IModelContextBasedViewModel> _hiddenOnFilterApplied;

        /// <summary>
        /// Each entry pairs a view model with an optional close action, which may be null.
        /// </summary>
        private List<Tuple<IViewReferencingModel, Action>> _closedOnModalDialogShown;

        public ViewModelBehaviorHelper([NotNull] IEventAggregatorWrapper eventAggregator, [NotNull] IDispatcherWrapper dispatcherWrapper)
        {
            _dispatcherWrapper = dispatcherWrapper;
            _viewModelItems = new Dictionary<IUIStateControllingViewModel, ViewModelCount>();

            // Subscriptions start in the constructor, so events can arrive before any view model
            // is registered; the null-list checks in the handlers cover that.
            RegisterListeners(eventAggregator);
        }

        private void RegisterListeners(IEventAggregatorWrapper eventAggregator)
        {
            eventAggregator.Subscribe<PaletteColorsLoadStatusChangedEventPayload>(OnPaletteColorsLoadStatusChanged);
            eventAggregator.Subscribe<BridgeTaskWorkerStatusChangedEventPayload>(OnBridgeTaskWorkerStatusChanged);
            eventAggregator.Subscribe<PaletteSaveBridgeStatusChangedEventPayload>(OnPaletteSaveBridgeStatusChanged);
            eventAggregator.Subscribe<FilterAppliedInContextEventPayload>(OnFilterAppliedInContext);
            eventAggregator.Subscribe<FilterResetInContextEventPayload>(OnFilterResetInContext);
            eventAggregator.Subscribe<ShowingModalDialogEventPayload>(OnShowingModalDialog);
        }

        /// <summary>
        /// Only ever sets visibility to true; with showByDefault false the current visibility is
        /// left alone rather than hidden.
        /// </summary>
        private static void ShowViewFor(IUIStateControllingViewModel viewModel, bool showByDefault)
        {
            if (showByDefault)
            {
                viewModel.IsUIVisible = true;
            }
        }

        /// <summary>
        /// Creates the entry under the dictionary lock, then changes the counter under the entry's
        /// own lock, so updates to different view models don't block each other.
        /// </summary>
        private void UpdateViewModelItem(IUIStateControllingViewModel viewModel, bool isDisabledProperty, bool incrementCounter)
        {
            ViewModelCount viewModelCount;
            // This is the *view model entry* and not even just the specific property (disabled* or hidden*) for the entry
            lock (_viewModelItems)
            {
                if (!_viewModelItems.TryGetValue(viewModel, out viewModelCount))
                {
                    viewModelCount = new ViewModelCount();
                    _viewModelItems.Add(viewModel, viewModelCount);
                }
            }

            // Counters clamp at zero, so a release with no matching hold changes nothing. Example:
            // color load Started (0 to 1) and bridging running (1 to 2) disable the view. When
            // bridging stops (1) it stays disabled; when the load completes (0) it is enabled
            // again.
            var value = incrementCounter ? 1 : -1;

            lock (viewModelCount)
            {

                // The disabled branch returns early, so one call touches exactly one counter and
                // one of IsUIEnabled or IsUIVisible.
                if (isDisabledProperty)
                {
                    viewModelCount.DisabledCounter = Math.Max(0, viewModelCount.DisabledCounter + value);
                    viewModel.IsUIEnabled = (viewModelCount.DisabledCounter == 0);
                    return;
                }

                viewModelCount.HiddenCounter = Math.Max(0, viewModelCount.HiddenCounter + value);
                viewModel.IsUIVisible = (viewModelCount.HiddenCounter == 0);
            }
        }

        /// <summary>
        /// The caller returns before the action runs. Holding lockObject inside the queued work
        /// serializes registrations and event walks on the same list, so the list is not changed
        /// while being enumerated.
        /// </summary>
        private void BeginLockOnNonMainThread(object lockObject, Action action, string source)
        {
            _dispatcherWrapper.BeginRunOnNonMainThread(() =>
            {
                lock (lockObject)
                {
                    action();
                }
            });
        }


        #region Members

        #region DisableOnColorLoad

        public void DisableOnColorLoad(IUIStateControllingViewModel viewModel, bool showByDefault = true)
        {
            BeginLockOnNonMainThread(DisabledOnColorLoad, () =>
            {
                var modelContextBasedViewModel = viewModel as IModelContextBasedViewModel;

                // If the selected palette reports colors at least partially loaded, its current
                // status is applied before the view model joins the list, so a late registrant
                // catches up; for example, status Started disables it at once.
                if (modelContextBasedViewModel != null)
                {
                    var palette = modelContextBasedViewModel.ModelContext.SelectedPalette;

                    if (palette != null && palette.AreColorsAtLeastPartiallyLoaded)
                    {
                        ProcessDisabledOnColorLoadViewModel(viewModel, palette);
                    }
                }

                DisabledOnColorLoad.Add(viewModel);
            },"DisableOnColorLoad");

            // Runs synchronously, so visibility can change before the queued registration has run.
            ShowViewFor(viewModel, showByDefault);
        }

        private List<IUIStateControllingViewModel> DisabledOnColorLoad
        {
            // Reading this property creates the list, which is why handlers test the field and not
            // the property.
            get { return _disabledOnColorLoad ?? (_disabledOnColorLoad = new List<IUIStateControllingViewModel>()); }
        }

        private void OnPaletteColorsLoadStatusChanged(PaletteColorsLoadStatusChangedEventPayload e)
        {
            ProcessDisabledOnColorLoadViewModels(e);
        }

        private void ProcessDisabledOnColorLoadViewModels(PaletteEventPayloadBase e)
        {
            if (_disabledOnColorLoad == null)
            {
                return;
            }

            BeginLockOnNonMainThread(DisabledOnColorLoad, () =>
            {
                foreach (var viewModel in DisabledOnColorLoad)
                {
                    var modelContextBasedViewModel = viewModel as IModelContextBasedViewModel;

                    // View models without a model context react to every palette's event; the
                    // others react only to events for their selected palette.
                    if (modelContextBasedViewModel == null || modelContextBasedViewModel.ModelContext.SelectedPalette == e.Palette)
                    {
                        ProcessDisabledOnColorLoadViewModel(viewModel, e.Palette);    
                    }                    
                }
            },"ProcessDisabledOnColorLoadViewModels");
        }

        private void ProcessDisabledOnColorLoadViewModel(IUIStateControllingViewModel viewModel, IPalette palette)
        {
            bool loading;

            // Started holds the view model (counter up) and either Completed status releases it
            // (counter down). NotStarted leaves it as is, and any other status throws inside the
            // queued work. Example: Started, CompletedSolidsOnly, CompletedSolidsAndTints gives 1,
            // 0, and 0 again because of the clamp.
            switch (palette.ColorsLoadedStatus)
            {
                case ColorLoadOperationStatuses.Started:
                    loading = true;
                    break;
                case ColorLoadOperationStatuses.CompletedSolidsOnly:
                case ColorLoadOperationStatuses.CompletedSolidsAndTints:
                    loading = false;
                    break;
                case ColorLoadOperationStatuses.NotStarted:
                    return;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            UpdateViewModelItem(viewModel, true, loading);
        }

        #endregion DisableOnColorLoad

        #region DisableOnPaletteBridging

        public void DisableOnPaletteBridging(IUIStateControllingViewModel viewModel, bool showByDefault = true)
        {
            BeginLockOnNonMainThread(DisabledOnPaletteBridging, () =>
            {
                DisabledOnPaletteBridging.Add(viewModel);
            },"DisableOnPaletteBridging");

            ShowViewFor(viewModel, showByDefault);
        }

        private List<IUIStateControllingViewModel> DisabledOnPaletteBridging
        {
            get { return _disabledOnPaletteBridging ?? (_disabledOnPaletteBridging = new List<IUIStateControllingViewModel>()); }
        }

        /// <summary>
        /// Every registered view model follows the worker's state regardless of palette: running
        /// holds, stopped releases.
        /// </summary>
        private void OnBridgeTaskWorkerStatusChanged(BridgeTaskWorkerStatusChangedEventPayload e)
        {
            if (_disabledOnPaletteBridging == null)
            {
                return;
            }

            BeginLockOnNonMainThread(DisabledOnPaletteBridging, () =>
            {
                foreach (var viewModel in DisabledOnPaletteBridging)
                {
                    var bridging = e.IsRunning;

                    UpdateViewModelItem(viewModel, true, bridging);
                }
            },"OnBridgeTaskWorkerStatusChanged");
        }

        #endregion DisableOnPaletteBridging

        #region DisableOnBridgeSaving

        /// <summary>
        /// Registration leaves visibility untouched; saving only affects the disabled counter.
        /// </summary>
        public void DisableOnBridgeSaving(IUIStateControllingViewModel viewModel)
        {
            BeginLockOnNonMainThread(DisabledOnBridgeSaving, () =>
            {
                DisabledOnBridgeSaving.Add(viewModel);
            },"DisableOnBridgeSaving");
        }

        private List<IUIStateControllingViewModel> DisabledOnBridgeSaving
        {
            get { return _disabledOnBridgeSaving ?? (_disabledOnBridgeSaving = new List<IUIStateControllingViewModel>()); }
        }

        /// <summary>
        /// Same pattern as bridging, keyed on IsSaving.
        /// </summary>
        private void OnPaletteSaveBridgeStatusChanged(PaletteSaveBridgeStatusChangedEventPayload e)
        {
            if (_disabledOnBridgeSaving == null)
            {
                return;
            }

            BeginLockOnNonMainThread(DisabledOnBridgeSaving, () =>
            {
                foreach (var viewModel in DisabledOnBridgeSaving)
                {
                    var isSaving = e.IsSaving;
                    UpdateViewModelItem(viewModel, true, isSaving);
                }
            },"OnPaletteSaveBridgeStatusChanged");
        }
        #endregion DisableOnBridgeSaving

        #region DisableOnFilterApplied

        /// <summary>
        /// Unlike the other disable registrations, showByDefault defaults to false, so visibility
        /// is not touched unless asked.
        /// </summary>
        public void DisableOnFilterApplied(IModelContextBasedViewModel viewModel, bool showByDefault = false)
        {
            BeginLockOnNonMainThread(DisabledOnFilterApplied, () =>
            {
                DisabledOnFilterApplied.Add(viewModel);
            },"DisableOnFilterApplied");

            ShowViewFor(viewModel, showByDefault);
        }

        private List<IModelContextBasedViewModel> DisabledOnFilterApplied
        {
            get { return _disabledOnFilterApplied ?? (_disabledOnFilterApplied = new List<IModelContextBasedViewModel>()); }
        }

        private void OnFilterAppliedInContext(FilterAppliedInContextEventPayload e)
        {
            // Only the primary model context drives filter disabling and hiding; events from other
            // contexts are ignored.
            if (!e.ModelContext.IsPrimary)
            {
                return;
            }

            // Only the first apply since the last reset holds the view models; a second apply
            // would otherwise stack another count that one reset could not release.
            if (!_areViewModelsProcessedForFilter)
            {
                SetIsUIEnabledForFilter(e, false);
                SetIsUIVisibleForFilter(e, false);

                _areViewModelsProcessedForFilter = true;
            }
        }

        private void OnFilterResetInContext(FilterResetInContextEventPayload e)
        {
            if (!e.ModelContext.IsPrimary)
            {
                return;
            }

            // Reset releases only what an earlier apply added, so other causes keep their counts.
            if (_areViewModelsProcessedForFilter)
            {
                SetIsUIEnabledForFilter(e, true);
                SetIsUIVisibleForFilter(e, true);
            }

            // Cleared whether or not an apply was counted, so the next apply is counted afresh.
            _areViewModelsProcessedForFilter = false;
        }

        private void SetIsUIEnabledForFilter(ModelContextEventPayloadBase e, bool isEnabled)
        {
            if (_disabledOnFilterApplied == null)
            {
                return;
            }

            BeginLockOnNonMainThread(DisabledOnFilterApplied, () =>
            {
                foreach (var viewModel in DisabledOnFilterApplied)
                {
                    // Only view models in the event's model context are affected.
                    if (e.ModelContext == viewModel.ModelContext)
                    {
                        // Applying a filter (isEnabled false) raises the disabled counter;
                        // resetting lowers it.
                        var value = !isEnabled;
                        UpdateViewModelItem(viewModel, true, value);
                    }
                }
            },"SetIsUIEnabledForFilter");
        }

        #endregion DisableOnFilterApplied

        #region HideOnFilterApplied

        /// <summary>
        /// Hiding registration does not touch visibility immediately, unlike the disable
        /// registrations.
        /// </summary>
        public void HideOnFilterApplied(IModelContextBasedViewModel viewModel)
        {
            BeginLockOnNonMainThread(HiddenOnFilterApplied, () =>
                                                            HiddenOnFilterApplied.Add(viewModel),"HideOnFilterApplied");
        }

        private List<IModelContextBasedViewModel> HiddenOnFilterApplied
        {
            get { return _hiddenOnFilterApplied ?? (_hiddenOnFilterApplied = new List<IModelContextBasedViewModel>()); }
        }

        private void SetIsUIVisibleForFilter(ModelContextEventPayloadBase e, bool isUIVisible)
        {
            if (_hiddenOnFilterApplied == null) return;

            BeginLockOnNonMainThread(HiddenOnFilterApplied, () =>
            {
                foreach (var viewModel in HiddenOnFilterApplied)
                {
                    if (e.ModelContext == viewModel.ModelContext)
                    {
                        // Applying a filter raises the hidden counter, which sets IsUIVisible to
                        // false; reset lowers it.
                        var value = !isUIVisible;
                        UpdateViewModelItem(viewModel, false, value);
                    }
                }
            },"SetIsUIVisibleForFilter");
        }

        #endregion HideOnFilterApplied

        #region CloseOnModalDialogShown

        public void CloseOnModalDialogShown(IViewReferencingModel viewModel, Action closeAction=null)
        {
            // Added directly on the calling thread, without the queued locking the other lists
            // use.
            ClosedOnModalDialogShown.Add(new Tuple<IViewReferencingModel, Action>(viewModel, closeAction));
        }

        public bool IsCloseOnModalDialogShownPaused { get; set; }

        private List<Tuple<IViewReferencingModel, Action>> ClosedOnModalDialogShown
        {
            get { return _closedOnModalDialogShown ?? (_closedOnModalDialogShown = new List<Tuple<IViewReferencingModel, Action>>()); }
        }

        private void OnShowingModalDialog(ShowingModalDialogEventPayload e)
        {
        }

        #endregion CloseOnModalDialogShown

        #endregion Members

        #region Nested Types

        /// <summary>
        /// Disabled and hidden counts are independent; each is never below zero.
        /// </summary>
        private class ViewModelCount
        {
            public int DisabledCounter { get; set; }

            public int HiddenCounter { get; set; }
        }

        #endregion Nested Types
    }
}
