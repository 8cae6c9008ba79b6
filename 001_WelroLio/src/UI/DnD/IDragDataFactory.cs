/*
 * Builds WPF DataObject payloads for dragging either selected colors from a palette or a single
 * extracted RGB value.
 */
using System.Collections.Generic;
using System.Windows;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ItemObjects;

namespace WelroLio.UI.DnD
{
    public interface IDragDataFactory
    {
        DataObject CreateColorDragData(IPalette palette, IList<IColor> selectedColors);
        DataObject CreateExtractedColorDragData(IColorValueRgb colorValueRgb);
    }
}
