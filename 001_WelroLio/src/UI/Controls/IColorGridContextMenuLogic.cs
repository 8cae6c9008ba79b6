/*
 * Builds a WPF ContextMenu for a palette and the index of the clicked color.
 */
using System.Windows.Controls;
using WelroLio.Core.ColorObjects;

namespace WelroLio.UI.Controls
{
    public interface IColorGridContextMenuLogic
    {
        ContextMenu GetColorContextMenu(Palette palette, int clickedColorIndex);
    }
}
