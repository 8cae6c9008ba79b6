/*
 * Filters a palette's colors by a search term and lays the matches out as pages. A color matches
 * when the term appears anywhere in its name, or in its description when it has one, ignoring
 * case. For example, "blu" matches "Light Blue". The matches keep their palette order and are
 * flowed into pages using the palette's column count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;

namespace WelroLio.Core.Filter
{
    [InjectedSingleton]
    public class FilterUtility : IFilterUtility
    {
        private readonly IColorPageConverter _colorPageConverter;

        public FilterUtility(IColorPageConverter colorPageConverter)
        {
            _colorPageConverter = colorPageConverter;
        }

        public void FilterColorPages(
            IPalette palette, string filterTerm,
            out IList<IColorPage> filteredPages, out IList<IColor> filteredColors)
        {
            // An empty term matches every color, because IndexOf with an empty string returns 0.
            // The description is only searched when HasDescription is true.
            filteredColors = palette.Colors
                .Where(color => color.Name.IndexOf(filterTerm, StringComparison.InvariantCultureIgnoreCase) > -1 ||
                (color.HasDescription && color.Description.IndexOf(filterTerm, StringComparison.InvariantCultureIgnoreCase) > -1))
                .ToList();
            // Pages are rebuilt from the filtered list alone, so a color's page position can
            // differ from its position in the unfiltered palette.
            filteredPages = _colorPageConverter.FlowColorsToPages(filteredColors, palette.Columns);
        }
    }
}
