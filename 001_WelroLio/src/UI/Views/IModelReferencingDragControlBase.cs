using System.Windows;
using WelroLio.UI.Core;
using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
    /// <summary>
    /// These views are more specialised controls that are used by another parent control and not always shown as their own top-level view.
    /// </summary>
    public interface IModelReferencingDragControlBase : IModelReferencingControl
    {
        /// <summary>
        /// Starts a drag with the given data and returns the effect that was finally applied.
        /// </summary>
        DragDropEffects StartDrag(object dragData, DragDropEffects allowedEffects);
    }
}
