/*
 * Keeps the primary context's palette selection pointing at a palette that is in the list. It
 * selects each palette announced as the default, and it follows a replaced palette to its
 * replacement. When the selected palette is removed, it picks a successor. The remove handler is
 * registered through the delayed subscriber rather than directly on the aggregator. The palette
 * selection model is read from the primary context once, in the constructor.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Events;

namespace WelroLio.Core.Models
{
    [InjectedSingleton(AutoInstantiate = true)]
    public class PaletteListModelWatcher : DisposableBase, IPaletteListModelWatcher
    {
        #region Fields and Constructors

        private readonly IPaletteListModel                 _paletteListModel;
        private readonly IPaletteListModelDelayedSubscriber _paletteListModelDelayedSubscriber;
        private readonly IPaletteGroupModel                 _paletteGroupModel;
        private readonly IPaletteSelectionModel             _paletteSelectionModel;

        public PaletteListModelWatcher(
            IModelContextListModel modelContextListModel,
            IPaletteListModel paletteListModel,
            IEventAggregatorWrapper eventAggregator,
            IPaletteListModelDelayedSubscriber paletteListModelDelayedSubscriber,
            IPaletteGroupModel paletteGroupModel
        )
        {
            _paletteListModel                 = paletteListModel;
            _paletteListModelDelayedSubscriber = paletteListModelDelayedSubscriber;
            _paletteGroupModel                = paletteGroupModel;
            // Only the primary context is tracked; selections in other contexts are not touched
            // here.
            _paletteSelectionModel            = modelContextListModel.PrimaryContext.PaletteSelectionModel;
            
            RegisterListeners(eventAggregator);
        }

        private void RegisterListeners(IEventAggregatorWrapper eventAggregator)
        {
            eventAggregator.Subscribe<DefaultPaletteAddedToListEventPayload>(OnDefaultPaletteAddedToList);
            eventAggregator.Subscribe<PaletteReplacedInListEventPayload>(OnPaletteReplacedInList);
            _paletteListModelDelayedSubscriber.DelayedSubscribe(null, null, OnPaletteRemovedFromList);
        }

        #endregion

        #region Event Handlers

        private void OnDefaultPaletteAddedToList(DefaultPaletteAddedToListEventPayload e)
        {
            // Every default announcement replaces the current primary selection, including those
            // published while palettes are loading.
            _paletteSelectionModel.SelectedPalette = e.Palette;
        }

        private void OnPaletteRemovedFromList(PaletteRemovedFromListEventPayload e)
        {
            SelectNextPaletteAfterRemoval(e);
        }

        private void SelectNextPaletteAfterRemoval(PaletteRemovedFromListEventPayload e)
        {
            var paletteRemoved      = e.Palette;

            // Acts only when the removed palette was the selected one and the list still has
            // palettes; otherwise the selection is not changed.
            if (_paletteListModel.HasPalettes && _paletteSelectionModel.SelectedPalette == paletteRemoved)
            {
                IPalette newSelectedPalette = null;

                // A removed generated bridge palette is first replaced by the system palette with
                // the same name, if there is one.
                if (paletteRemoved.PaletteType == PaletteTypes.GeneratedBridge)
                {
                    newSelectedPalette = _paletteListModel.GetFirstPaletteNamed(paletteRemoved.Name, PaletteTypes.System);
                }

                if (newSelectedPalette == null)
                {
                    // Try the first standard first
                    var masterStandardPalettes = _paletteGroupModel.MasterStandardGroup.Palettes;
                    if (masterStandardPalettes.Count > 0)
                    {
                        newSelectedPalette = masterStandardPalettes[0];
                    }
                    else
                    {
                        // or just select the first palette in whatever remains
                        if (_paletteListModel.PaletteCount == 0)
                        {
                            throw new System.ApplicationException("Cannot delete all the palettes in the system.");
                        }
                        newSelectedPalette =_paletteListModel.Palettes[0];
                    }
                }

                _paletteSelectionModel.SelectedPalette = newSelectedPalette;
            }

        }

        private void OnPaletteReplacedInList(PaletteReplacedInListEventPayload e)
        {
            // This is a reference comparison: replacing a palette that is not selected leaves the
            // selection unchanged.
            if (_paletteSelectionModel.SelectedPalette != e.Palette)
            {
                return;
            }

            _paletteSelectionModel.SelectedPalette = e.ReplacementPalette;
        }

        #endregion
    }
}
