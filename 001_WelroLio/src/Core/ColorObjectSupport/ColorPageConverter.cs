using System.Linq;
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;


namespace WelroLio.Core.ColorObjectSupport
{
    /// <summary>
    /// This class removes the contents of a color page and then re-assigns all the colors based 
    /// upon a "page number" and a "page offset."
    /// </summary>
    [InjectedSingleton]
    public class ColorPageConverter : IColorPageConverter
    {
        /// <summary>
        /// Colors must be ordered by page number. A page number that reappears later creates a
        /// second page with the same number.
        /// </summary>
        public void ConvertColorsToPages(IPalette palette)
        {
            if (palette.IsUserCreatedUserPalette)
            {
                // A user created palette from an import is not put into pages after its creation.
                return;
            }

            palette.ColorPages.Clear();
            ColorPage currentColorPage = null;
            // Offsets are 1-based. startOffset holds the offset of the last color placed; a new page starts at 0.
            var startOffset = 1;

            for (var index = 0; index < palette.Colors.Count; index++)
            {
                var color = palette.Colors[index];

                if (currentColorPage == null || currentColorPage.PageNumber != color.PageNumber)
                {
                    currentColorPage = new ColorPage
                    {
                        PageNumber = color.PageNumber,
                        Name = color.PageDescription
                    };

                    palette.AddColorPage(currentColorPage);
                    startOffset = 0;
                }

                // Pad out the page to the requested offset with NULL colors
                var requiredOffset = color.PageOffset - startOffset;

                // This adds requiredOffset - 1 nulls. Starting from 0, a color at offset 4 gets 3
                // nulls. Offsets that repeat or go backward add no padding.
                for (var i = 1; i < requiredOffset; i++)
                {
                    currentColorPage.AddColor(null);
                }

                currentColorPage.AddColor(color);
                startOffset = color.PageOffset;
            }
        }

        /// <summary>
        /// Flows the specified colors into a set of color pages that fit the specified number of columns.
        /// </summary>
        public IList<IColorPage> FlowColorsToPages(IEnumerable<IColor> colors, int columns)
        {
            var colorPages = new List<IColorPage>();

            IColorPage colorPage = null;
            var colorsOnPage = 0;
            foreach (var color in colors)
            {
                // The post-increment counts this color, and a new page starts whenever the counter
                // was at zero.
                if (colorsOnPage++ == 0)
                {
                    colorPage = new ColorPage();
                    colorPages.Add(colorPage);
                }
                colorPage.AddColor(color);
                // The counter resets after each full row, so every page holds at most the column
                // count. If columns is zero or negative, the counter never resets and all colors
                // go on one page.
                if (colorsOnPage == columns)
                {
                    colorsOnPage = 0;
                }
            }

            return colorPages;
        }

        /// <summary>
        /// Discards pages and just fills in the page number, page description and offset based on position in the palette
        /// </summary>
        public void PaginateColorsToPages(IPalette palette, int columns)
        {
            // Always 1-based page columns indexing
            palette.Columns = columns;

            palette.ColorPages.Clear();
            ColorPage currentColorPage = null;
            var currentPage = 0;
            // Starting at the column count, not the overflow value, means the null page test alone
            // opens the first page.
            var currentPagePosition = columns;

            foreach (var color in palette.Colors)
            {
                // A page fills after the column count. With 3 columns, colors 1 to 3 go on page 1
                // and color 4 opens page 2.
                if (currentPagePosition == columns + 1 || currentColorPage == null)
                {
                    // Beginning a new page
                    currentPagePosition = 1;
                    ++currentPage;

                    currentColorPage = new ColorPage
                                           {
                                               PageNumber = currentPage,
                                               Name = currentPage.ToString()
                                           };
                    
                    palette.ColorPages.Add(currentColorPage);
                }

                color.PageNumber = currentColorPage.PageNumber;
                color.PageDescription = currentColorPage.Name;
                // Offsets run from 1 to the column count within each page.
                color.PageOffset = currentPagePosition++;
                currentColorPage.AddColor(color);
            }

        }
    }
}
