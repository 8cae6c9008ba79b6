/*
 * Directions for moving a selection, with None as zero.
 */
namespace WelroLio.UI.Controls
{
    public enum SelectionDirections
    {
        None = 0,
        Left,
        Up,
        Right,
        Down
    }
}
