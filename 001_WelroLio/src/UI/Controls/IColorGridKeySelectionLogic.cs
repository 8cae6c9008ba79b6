/*
 * Computes a new grid index from the current index, a direction, the column count and the item
 * count.
 */
namespace WelroLio.UI.Controls
{
    public interface IColorGridKeySelectionLogic
    {
        int DetermineIndexFromDirection(int currentIndex, SelectionDirections selectionDirection, int columns, int totalItemCount);
    }
}
