/*
 * Works out which cell a single arrow step selects in a grid laid out row by row. Left and Right
 * move one cell and Up and Down move one row of `columns` cells. The current index is kept when
 * the step would leave the range 0 to totalItemCount-1.
 */
using WelroLio.Core.Config;

namespace WelroLio.UI.Controls
{
    [InjectedSingleton]
    public class ColorGridKeySelectionLogic : IColorGridKeySelectionLogic
    {

        #region IColorGridKeySelectionLogic Members

        public int DetermineIndexFromDirection(int currentIndex, SelectionDirections selectionDirection, int columns, int totalItemCount)
        {
            int newIndex = currentIndex;

            switch (selectionDirection)
            {
                // Only the overall range is checked, so Left from the first cell of a row reaches
                // the end of the previous row: with 5 columns, Left from 5 gives 4. With 12 items,
                // Down from 9 gives 14, which is out of range, so 9 is returned.
                case SelectionDirections.Left:
                    --newIndex;
                    break;
                case SelectionDirections.Up:
                    newIndex -= columns;
                    break;
                case SelectionDirections.Right:
                    ++newIndex;
                    break;
                case SelectionDirections.Down:
                    newIndex += columns;
                    break;
            }

            // If new index is out of bounds, set it to the original index
            if (newIndex < 0 || newIndex >= totalItemCount)
            {
                newIndex = currentIndex;
            }

            return newIndex;
        }

        #endregion
    }
}
