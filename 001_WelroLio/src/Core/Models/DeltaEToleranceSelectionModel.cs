/*
 * Holds the color-difference tolerance chosen within one model context. At construction the choice
 * is restored from the last saved identifier, falling back to the list's default; later
 * assignments persist the choice for the primary context and announce it.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Events;

namespace WelroLio.Core.Models
{
    public class DeltaEToleranceSelectionModel : SelectionInContextModelBase, IDeltaEToleranceSelectionModel
    {
        private readonly IDeltaEToleranceListModel _deltaEToleranceListModel;
        private readonly IOptionsModel _optionsModel;
        private readonly IEventAggregatorWrapper _eventAggregator;
        private IDeltaETolerance _selectedTolerance;

        public DeltaEToleranceSelectionModel(IDeltaEToleranceListModel deltaEToleranceListModel, IOptionsModel optionsModel, IEventAggregatorWrapper eventAggregator)
        {
            _deltaEToleranceListModel = deltaEToleranceListModel;
            _optionsModel = optionsModel;
            _eventAggregator = eventAggregator;
            SelectDefaultTolerance();
        }

        /// <summary>
        /// Assigns the field directly, so restoring the default neither writes options nor
        /// publishes an event. A saved identifier no longer in the list also falls back to the
        /// default.
        /// </summary>
        private void SelectDefaultTolerance()
        {
            var defaultToleranceId = _optionsModel.LastSelectedDeltaEToleranceId;
            if (defaultToleranceId != null)
                _selectedTolerance = _deltaEToleranceListModel.FindByObjectId(defaultToleranceId);
            if (_selectedTolerance == null)
                _selectedTolerance = _deltaEToleranceListModel.DefaultTolerance;
        }

        public IDeltaETolerance SelectedTolerance
        {
            get { return _selectedTolerance; }
            set
            {
                _selectedTolerance = value;
                // With no context nothing is saved or published. Only the primary context persists
                // its choice, and value must be non-null there because its ObjectId is read.
                if (ModelContext != null)
                {
                    if (ModelContext.IsPrimary)
                    {
                        _optionsModel.LastSelectedDeltaEToleranceId = value.ObjectId;
                    }
                    _eventAggregator.Publish(new DeltaEToleranceSelectionChangedInContextEventPayload(ModelContext));
                }
            }
        }
    }
}
