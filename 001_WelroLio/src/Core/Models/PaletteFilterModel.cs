/*
 * Holds the result of a palette search: the palette the filter ran on, the term, and the pages and
 * colors that matched. ApplyFilter replaces any earlier result and marks the filter as active.
 * ResetFilter clears the term and both lists and marks the filter inactive, but FilteredPalette
 * keeps its last value. Both lists are created on first access and then reused, so a caller
 * holding a reference to one sees later changes.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Models
{
    public class PaletteFilterModel : IPaletteFilterModel
    {
        #region Fields and Constructors

        private readonly ILogger                   _logger;

        private IList<IColorPage>                  _filteredColorPages;
        private IList<IColor>                      _filteredColors;

        public PaletteFilterModel(ILogger logger)
        {
            _logger                 = logger;
        }

        #endregion

        #region Properties

        public bool IsFilterInEffect { get; private set; }

        public IPalette FilteredPalette { get; private set; }

        public string FilterTerm { get; private set; }

        public IList<IColorPage> FilteredColorPages
        {
            get
            {
                // Created on first read and kept afterwards; later filters clear and refill this
                // same list instead of replacing it.
                return _filteredColorPages ?? (_filteredColorPages = new List<IColorPage>());
            }
        }


        public IList<IColor> FilteredColors
        {
            get
            {
                return  _filteredColors ?? (_filteredColors = new List<IColor>());
            }
        }


        #endregion

        #region Methods

        public void ApplyFilter(IPalette filteredPalette, string filterTerm, IList<IColorPage> filteredPages, IList<IColor> filteredColors)
        {
            // The old matches are cleared first, so the new pages and colors replace the previous
            // result instead of adding to it.
            ResetFilteredData();

            IsFilterInEffect          = true;
            FilteredPalette           = filteredPalette;
            FilterTerm                = filterTerm;
            FilteredColorPages.AddRange(filteredPages);
            FilteredColors.AddRange(filteredColors);
            // filteredPages.Count is read here, so filteredPages must not be null.
            _logger.DebugFormat("Filter for palette [{0}] and term [{1}] activated with {2} page(s).", filteredPalette, filterTerm, filteredPages.Count);
        }

        public void ResetFilter()
        {
            IsFilterInEffect          = false;
            FilterTerm                = null;
            ResetFilteredData();
            _logger.Debug("Filter is no longer in effect.");
        }

        private void ResetFilteredData()
        {
            FilteredColorPages.Clear();
            FilteredColors.Clear();
        }

        #endregion
    }
}
