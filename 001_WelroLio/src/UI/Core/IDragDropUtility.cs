/*
 * Decides from the drag start point and the current mouse position whether a drag should begin.
 */
using System.Windows;

namespace WelroLio.UI.Core
{
    public interface IDragDropUtility
    {
        bool CanStartDrag(Point startPoint, Point mousePos);
    }
}
