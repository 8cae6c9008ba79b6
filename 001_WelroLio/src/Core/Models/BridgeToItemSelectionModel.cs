using WelroLio.Core.ColorObjects;
using WelroLio.Core.Events;

namespace WelroLio.Core.Models
{
    public class BridgeToItemSelectionModel : 
        SelectionInContextModelBase, IBridgeToItemSelectionModel
    {
        public BridgeToItemSelectionModel(IEventAggregatorWrapper eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Never returns null: an unset selection reads as the shared None item, which is then
        /// stored.
        /// </summary>
        public INamedBridgeItem DisplaySelectedBridgeToItem
        {
            get { return _selectedBridgeToItem ?? (_selectedBridgeToItem = BridgeToItemListModel.NoneBridgeToItem); }
            set
            {
                if (_selectedBridgeToItem != value)
                {
                    _selectedBridgeToItem = value;

                    // When the selected bridge item changes, fire an event with our context. If this selection
                    // model doesn't have a context assigned, then there is no case in which it may change.

                    if (ModelContext != null)
                    {
                        _eventAggregator.Publish<BridgeItemSelectionChangedInContextEventPayload>(
                            new BridgeItemSelectionChangedInContextEventPayload(ModelContext));
                    }
                }
            }
        }

        /// <summary>
        /// Hides the None item as null, so callers can tell the lack of a bridge target from a real
        /// item.
        /// </summary>
        public INamedBridgeItem InternalSelectedBridgeToItem
        {
            get { return IsNoneBridgeToItemSelected ? null : _selectedBridgeToItem; }
        }

        public bool IsNoneBridgeToItemSelected
        {
            // Reference comparison with the shared None instance, not equality.
            get { return DisplaySelectedBridgeToItem == BridgeToItemListModel.NoneBridgeToItem; }
        }

        private readonly IEventAggregatorWrapper _eventAggregator;
        private INamedBridgeItem _selectedBridgeToItem;
    }
}
