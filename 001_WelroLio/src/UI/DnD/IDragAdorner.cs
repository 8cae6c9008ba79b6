/*
 * A drag adorner that can be shown or hidden, moved by offsets, given a size policy, and kept
 * until it is removed manually.
 */
using System.Windows;

namespace WelroLio.UI.DnD
{
    public interface IDragAdorner
    {
        UIElement AdornedElement { get; }

        Visibility Visibility { get; set; }

        bool IsOnlyRemovedManually { get; set; }

        AdornerSizePolicies AdornerSizePolicy { get; set; }

        bool UpdatePosition(double leftOffset, double topOffset);
    }
}
