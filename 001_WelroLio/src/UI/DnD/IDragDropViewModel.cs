/*
 * Receives a view's drag lifecycle in order: enter returns an adorner, over returns the allowed
 * effects for a point, then leave or drop ends the drag.
 */
using System.Windows;
using WelroLio.UI.Core;

namespace WelroLio.UI.DnD
{
    public interface IDragDropViewModel
    {
        IFrameworkElement GetView();
        IDragAdorner ProcessDragEnter(IDataObject dragData, FrameworkElement viewContent);
        DragDropEffects ProcessDragOver(Point point, IDataObject dragData);
        void ProcessDragLeave();
        void ProcessDrop(IDataObject dragData);
    }
}
