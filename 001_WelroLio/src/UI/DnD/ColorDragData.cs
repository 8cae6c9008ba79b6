/*
 * Immutable drag payload pairing the palette a drag began in with the colours being dragged;
 * DragEventManager builds a colour adorner from it.
 */
using System.Collections.Generic;
using WelroLio.Core;
using WelroLio.Core.ColorObjects;

namespace WelroLio.UI.DnD
{
    [IsImmutable]
    public class ColorDragData
    {
        public ColorDragData(IPalette sourcePalette, IList<IColor> draggedColors)
        {
            SourcePalette = sourcePalette;
            DraggedColors = draggedColors;
        }

        public IPalette SourcePalette { get; private set; }
        public IList<IColor> DraggedColors { get; private set; }
    }
}
