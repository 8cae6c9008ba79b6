/*
 * Builds the rows of a color grid, one row per color page, and refreshes only the rows touched
 * when colors are processed. GenerateColorGridData takes pages from the active filter, else from
 * the selected palette, else none, and publishes them through ColorGridRows, which raises a
 * property change. RefreshChangedData screens a processed-colors event against the filter and
 * finds the first and last processed colors. It then notifies each row from the one holding the
 * first color through the one holding the last, refreshing the popup too when a notified row holds
 * its color. The filter and selection models, popup state and view are inherited from the base
 * class.
 */
using System;
using System.Collections.Generic;

using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Events;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;
using WelroLio.UI.Core;
using WelroLio.UI.DnD;

namespace WelroLio.UI.Controls
{
    public class ColorGridViewModel : ColorGridViewModelBase<IColorGridView>, IColorGridViewModel
    {
        #region Declarations

        private IList<IColorGridRow> _colorGridRows;

        #endregion

        public ColorGridViewModel(IColorGridView view, IModelContextListModel modelContextListModel, IEventAggregatorWrapper eventAggregator, IColorGridViewOptions colorGridViewOptions, IInjectionContainer injectionContainer, IViewModelBehaviorHelper viewModelBehaviorHelper, IDragDataFactory dragDataFactory, ILogger logger)
            : base(view, modelContextListModel, eventAggregator, colorGridViewOptions, injectionContainer, viewModelBehaviorHelper, dragDataFactory, logger)
        {
        }

        /// <summary>
        /// The grid UI is hidden for user-created user palettes and for expired palettes; every
        /// other palette shows it.
        /// </summary>
        protected override bool ShouldUIBeVisibleForPalette(IPalette palette)
        {
            return !palette.IsUserCreatedUserPalette && palette.Status != PaletteStatus.Expired;
        }

        protected override void GenerateColorGridData()
        {
            // A filter takes precedence over the selected palette; with neither, an empty list
            // yields a grid with no rows.
            IList<IColorPage> colorPages = (_paletteFilterModel.IsFilterInEffect) ? _paletteFilterModel.FilteredColorPages
                                          : (_paletteSelectionModel.HasSelectedPalette) ? _paletteSelectionModel.SelectedPalette.ColorPages
                                          : new List<IColorPage>();

            var colorGridRows = new List<IColorGridRow>();
            foreach (IColorPage colorPage in colorPages)
            {
                colorGridRows.Add(new ColorGridRow(colorPage));
            }

            ColorGridRows = colorGridRows;

            // The flag is set only after the new rows have been published.
            IsColorGridDataGenerated = true;
        }

        protected override void RefreshChangedData(ColorsProcessedEventPayload e)
        {
            // Nothing can be refreshed before rows have been generated.
            if (ColorGridRows == null)
            {
                return;
            }

            if (ShouldIgnoreEventBecauseOfFilter(e))
            {
                return;
            }

            IColor firstProcessedColor, lastProcessedColor;
            GetFirstLastProcessedColors(e, out firstProcessedColor, out lastProcessedColor);
            if (firstProcessedColor == null)
            {
                return;
            }
            
            // The walk relies on rows following the order of the processed colors: it starts at
            // the row holding the first color and stops after the row holding the last. For
            // example, a run spanning pages 2 to 4 notifies rows 2, 3 and 4 and skips row 5
            // onward. If the last color is never found, every row from the first match to the end
            // is notified.
            bool foundRowWithColor = false;
            foreach (IColorGridRow row in ColorGridRows)
            {
                if (!foundRowWithColor && !row.Colors.Contains(firstProcessedColor))
                {
                    continue;
                }
                
                NotifyRowColorChanged(row);
                foundRowWithColor = true;

                // A row that holds both the first and the last color is notified and ends the loop
                // at once.
                if (row.Colors.Contains(lastProcessedColor))
                {
                    break;
                }
            }
        }

        private bool ShouldIgnoreEventBecauseOfFilter(ColorsProcessedEventPayload e)
        {
            IPalette palette = e.Palette;
            // If a palette filter is in effect and the color(s) that we processed are not part of that filter then we can ignore this event.
            if (_paletteFilterModel.IsFilterInEffect)
            {
                IList<IColor> filteredColors = _paletteFilterModel.FilteredColors;
                // An active filter that matches no colors means no row can show the processed
                // colors.
                if (filteredColors.Count == 0)
                {
                    return true;
                }

                // The filter's span is taken as the palette indexes of its first and last filtered
                // colors.
                int firstFilteredColorIndex = palette.Colors.IndexOf(filteredColors[0]);
                int lastFilteredColorIndex  = palette.Colors.IndexOf(filteredColors[filteredColors.Count - 1]);

                // The event is ignored only when the processed range lies wholly outside that
                // span. With a span of 10–20, a processed range of 3–8 is ignored, while 8–12
                // overlaps and continues. A range inside the span can still hold no filtered
                // color; GetFirstLastProcessedColors then returns nulls and the refresh stops.
                if (e.LastProcessedColorIndex < firstFilteredColorIndex || e.FirstProcessedColorIndex > lastFilteredColorIndex)
                {
                    return true;
                }
            }

            return false;
        }

        private void GetFirstLastProcessedColors(ColorsProcessedEventPayload e, out IColor firstProcessedColor, out IColor lastProcessedColor)
        {
            IList<IColor> processedColors = e.GetProcessedColors();

            // If a palette filter is in effect, only consider the filtered colors that were processed.
            if (_paletteFilterModel.IsFilterInEffect)
            {
                // The loop walks backwards so that RemoveAt does not shift the entries still to be
                // checked.
                for (int i = processedColors.Count - 1; i >= 0; i--)
                {
                    if (!_paletteFilterModel.FilteredColors.Contains(processedColors[i]))
                    {
                        processedColors.RemoveAt(i);
                    }
                }
            }

            if (processedColors.Count > 0)
            {
                firstProcessedColor = processedColors[0];
                lastProcessedColor  = processedColors[processedColors.Count - 1];
                return;
            }

            // Null out-values tell RefreshChangedData there is nothing to refresh.
            firstProcessedColor = null;
            lastProcessedColor = null;
        }

        private void NotifyRowColorChanged(IColorGridRow colorGridRow)
        {
            colorGridRow.NotifyColorChanged();
            // If the popup's color lies in this row, SetPopupColor is called again with that same
            // color so the popup is updated along with the row.
            if (InternalPopupColor != null && colorGridRow.Colors.Contains(InternalPopupColor))
            {
                SetPopupColor(InternalPopupColor, false);
            }
        }

        protected override void ShowColorPopupAfterDataReset(IColor colorToSelect)
        {
            // Find the row containing the color and scroll into view. Then show the ColorPopup.
            foreach (IColorGridRow row in ColorGridRows)
            {
                // Only the first row containing the color is used; if no row holds it, no popup is
                // shown.
                if (row.Colors.Contains(colorToSelect))
                {
                    View.ScrollRowIntoViewAndShowPopup(row, colorToSelect);
                    break;
                }
            }
        }

        protected override IList<IColor> GetSelectedColors()
        {
            // At most one color counts as selected: the last one selected, or none at all.
            if (LastSelectedColor == null)
            {
                return new List<IColor>();
            }

            return new List<IColor> { LastSelectedColor };
        }

        #region IColorGridViewModel Members

        public IList<IColorGridRow> ColorGridRows
        {
            get { return _colorGridRows; }
            // Replacing the list raises the ColorGridRows change so bindings reload all rows.
            set
            {
                _colorGridRows = value;
                NotifyPropertyChanged("ColorGridRows");
            }
        }

        #endregion
    }
}
