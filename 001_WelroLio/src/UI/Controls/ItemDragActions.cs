/*
 * Possible results of a drag between items, with NotAllowed as the zero default.
 */
namespace WelroLio.UI.Controls
{
    public enum ItemDragActions
    {
        NotAllowed = 0,
        CopyColors,
        MovePaletteToFolder,
        MoveFolderToFolder,
        ImportPalettes
    }
}
