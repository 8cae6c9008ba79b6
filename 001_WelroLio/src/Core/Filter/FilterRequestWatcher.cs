/*
 * Listens for filter requests and applies each one to the model context named in the event. A
 * start request filters the context's selected palette by the term through the filter utility. It
 * stores the term, the pages and the colors in the context's filter model, then announces
 * FilterApplied. A reset clears the filter model and then announces FilterReset. The singleton is
 * created automatically and subscribes in its constructor, so its handlers are registered as soon
 * as it exists.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Events;
using WelroLio.Core.Models;

namespace WelroLio.Core.Filter
{
    [InjectedSingleton(AutoInstantiate = true)]
    public class FilterRequestWatcher : IFilterRequestWatcher
    {
        private readonly IEventAggregatorWrapper _eventAggregator;
        private readonly IFilterUtility _filterUtility;

        public FilterRequestWatcher(IEventAggregatorWrapper eventAggregator, IFilterUtility filterUtility)
        {
            _eventAggregator = eventAggregator;
            _filterUtility = filterUtility;
            // Subscribing happens once, here. This class never unsubscribes.
            RegisterListeners();
        }

        private void RegisterListeners()
        {
            _eventAggregator.Subscribe<StartFilterInContextEventPayload>(OnStartFilterInContext);
            _eventAggregator.Subscribe<ResetFilterInContextEventPayload>(OnResetFilterInContext);
        }

        private void OnStartFilterInContext(StartFilterInContextEventPayload e)
        {
            var modelContext = e.ModelContext;
            var selectedPalette = modelContext.SelectedPalette;
            var filterTerm = e.FilterTerm;
            IList<IColorPage> filteredPages;
            IList<IColor> filteredColors;
            // The filter works on whichever palette the context has selected when the event is
            // handled, not on one named in the payload.
            _filterUtility.FilterColorPages(selectedPalette, filterTerm, out filteredPages, out filteredColors);
            modelContext.PaletteFilterModel.ApplyFilter(selectedPalette, filterTerm, filteredPages, filteredColors);
            // Published only after ApplyFilter has returned, so listeners reading the filter model
            // see the new result.
            _eventAggregator.Publish(new FilterAppliedInContextEventPayload(modelContext));
        }

        private void OnResetFilterInContext(ResetFilterInContextEventPayload e)
        {
            var modelContext = e.ModelContext;
            modelContext.PaletteFilterModel.ResetFilter();
            // Published after ResetFilter, so listeners see the filter model already cleared.
            _eventAggregator.Publish(new FilterResetInContextEventPayload(modelContext));
        }
    }
}
