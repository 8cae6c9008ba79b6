/*
 * A drag-drop handler that exposes an event for each drag stage and carries settable flags for
 * which payloads it accepts: colors, files or extracted colors.
 */
using System;
using System.Windows;

namespace WelroLio.UI.DnD
{
    public interface IDragEventManager : IDragDropViewModel
    {
        event Action ProcessingDragEnter;
        /// <summary>
        /// This event returns DragDropEffects, so a subscriber supplies the effect for the current
        /// point and data.
        /// </summary>
        event Func<Point, IDataObject, DragDropEffects> ProcessingDragOver;
        event Action ProcessingDragLeave;
        event Action<IDataObject> ProcessingDrop;

        bool SupportsColorDrag
        {
            get;
            set;
        }

        bool SupportsFileDrag
        {
            get;
            set;
        }

        bool SupportsExtractedColorDrag
        {
            get;
            set;
        }
    }
}
