/*
 * Lets a caller receive palette-list add and remove events only after every initial palette has
 * loaded. On construction it subscribes only to the all-loaded event. When that event arrives, it
 * subscribes to add and remove events and forwards each one, through IDelegateHelper, to the
 * listeners stored by DelayedSubscribe. If the model has already finished loading when
 * DelayedSubscribe is called, the all-loaded step runs at once with a null payload.
 */
using System;
using WelroLio.Core.Events;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Models
{
    public class PaletteListModelDelayedSubscriber : IPaletteListModelDelayedSubscriber
    {
        private readonly IEventAggregatorWrapper _eventAggregator;

        private readonly IDelegateHelper _delegateHelper;
        private readonly IPaletteListModel _paletteListModel;
        /// <summary>
        /// Set once the add and remove subscriptions have been made; it stops a second set of
        /// subscriptions from being created.
        /// </summary>
        private bool _subscribedToPaletteListEvents;

        private Action<AllPalettesLoadedEventPayload> _allLoadedListener;
        private Action<PaletteAddedToListEventPayload> _addListener;
        private Action<PaletteRemovedFromListEventPayload> _removeListener;

        public PaletteListModelDelayedSubscriber(
            IEventAggregatorWrapper eventAggregator,
            IDelegateHelper delegateHelper,
            IPaletteListModel paletteListModel)
        {
            _eventAggregator = eventAggregator;
            _delegateHelper = delegateHelper;
            _paletteListModel = paletteListModel;

            RegisterListeners();
        }

        private void RegisterListeners()
        {
            _eventAggregator.Subscribe<AllPalettesLoadedEventPayload>(OnAllPalettesLoaded);
        }

        private void OnAllPalettesLoaded(AllPalettesLoadedEventPayload e)
        {
            // A second pass would subscribe the add and remove handlers again and deliver each
            // event twice, so it throws instead.
            if (_subscribedToPaletteListEvents)
            {
                throw new ApplicationException("The AllPalettesLoadedEventPayload event should not get fired twice.");
            }

            _subscribedToPaletteListEvents = true;
            _eventAggregator.Subscribe<PaletteAddedToListEventPayload>(OnPaletteAddedToList);
            _eventAggregator.Subscribe<PaletteRemovedFromListEventPayload>(OnPaletteRemovedFromList);
            _delegateHelper.Invoke(_allLoadedListener, e);
        }

        /// <summary>
        /// Only one set of listeners is held, so a later call replaces the listeners stored by an
        /// earlier one.
        /// </summary>
        public void DelayedSubscribe(Action<AllPalettesLoadedEventPayload> allLoadedListener, Action<PaletteAddedToListEventPayload> addListener, Action<PaletteRemovedFromListEventPayload> removeListener)
        {
            _addListener = addListener;
            _removeListener = removeListener;
            _allLoadedListener = allLoadedListener;
            if (_paletteListModel.AllInitialPalettesLoaded)
            {
                // The model has finished loading all palettes already, so fire that event now to prevent out-of-order
                // messages from not being handled.
                if (_subscribedToPaletteListEvents)
                {
                    // The subscriptions already exist, so calling OnAllPalettesLoaded here would
                    // throw; only the new all-loaded listener is invoked.
                    _delegateHelper.Invoke(_allLoadedListener, (AllPalettesLoadedEventPayload)null);
                }
                else
                {
                    // On this path the listener gets a null payload rather than an event instance.
                    OnAllPalettesLoaded(null);
                }
            }
        }

        private void OnPaletteAddedToList(PaletteAddedToListEventPayload e)
        {
            _delegateHelper.Invoke(_addListener, e);
        }

        private void OnPaletteRemovedFromList(PaletteRemovedFromListEventPayload e)
        {
            _delegateHelper.Invoke(_removeListener, e);
        }
    }
}
