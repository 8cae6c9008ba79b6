/*
 * Holds the selected palette for one model context and announces changes. Setting a new palette
 * raises PaletteSelected through the delegate helper, and when the model is attached to a context
 * it also publishes a context-wide selection change, first remembering the palette's data path if
 * that context is primary.
 */
using System;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Events;
using WelroLio.Core.Utility;
using WelroLio.Core.Config;

namespace WelroLio.Core.Models
{
    public class PaletteSelectionModel : SelectionInContextModelBase, IPaletteSelectionModel
    {
        #region [ EVENTS ]

        public event Action< IPalette > PaletteSelected;

        #endregion

        #region [ FIELDS ]

        private readonly IDelegateHelper _delegateHelper;
        private readonly IEventAggregatorWrapper _eventAggregator;
        private readonly IOptionsModel _optionsModel;
        private readonly ILogger _logger;
        private IPalette _selectedPalette;

        #endregion

        #region [ CONSTRUCTION ]

        public PaletteSelectionModel
        (
            IDelegateHelper delegateHelper, IEventAggregatorWrapper eventAggregator, IOptionsModel optionsModel, ILogger logger
        )
        {
            _delegateHelper = delegateHelper;
            _eventAggregator = eventAggregator;
            _optionsModel = optionsModel;
            _logger = logger;
        }

        #endregion

        #region [ PaletteSelectionModel ]

        public IPalette SelectedPalette
        {
            get
            {
                return _selectedPalette;
            }

            set
            {
                // Reassigning the same instance returns early, so no event is raised and nothing
                // is saved.
                if ( ReferenceEquals( _selectedPalette, value ) )
                {
                    return;
                }
                _selectedPalette = value;

                _delegateHelper.BeginInvoke( PaletteSelected, _selectedPalette );

                // Until a ModelContext is assigned, only the PaletteSelected event fires.
                if ( ModelContext != null )
                {
                    if ( ModelContext.IsPrimary )
                    {
                        // Saved before the aggregator event is published, so handlers of that
                        // event see the updated option.
                        SaveLastSelectedPalette( _selectedPalette );
                    }
                    _eventAggregator.Publish( new PaletteSelectionChangedInContextEventPayload( ModelContext ) );
                }
            }
        }

        private void SaveLastSelectedPalette( IPalette palette )
        {
            // Clearing the selection or choosing a palette with no local data file leaves the
            // previously remembered path in place.
            if (palette != null && !string.IsNullOrEmpty(palette.LocalDataFilePath))
            {
                _optionsModel.LastSelectedPaletteDataPath = palette.LocalDataFilePath;
                _logger.DebugFormat( "Remembered last selected palette [{0}].", palette );
            }
        }

        public bool HasSelectedPalette
        {
            get
            {
                return SelectedPalette != null;
            }
        }

        #endregion
    }
}
