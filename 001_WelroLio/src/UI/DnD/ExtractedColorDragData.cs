/*
 * Carries one RGB colour value as a drag payload, which DragEventManager shows as a
 * half-transparent circle adorner.
 */
using WelroLio.Core;
using WelroLio.Core.ColorObjects;

namespace WelroLio.UI.DnD
{
    [IsImmutable]
    public class ExtractedColorDragData
    {
        public ExtractedColorDragData(IColorValueRgb draggedColorValue)
        {
            DraggedColorValue = draggedColorValue;
        }

        public IColorValueRgb DraggedColorValue { get; private set; }
    }
}
