/*
 * Picks a WPF style for each item in an items control. Items that are GenericNamedItem objects
 * flagged as separators get the style named by SeparatorItemStyleKey. Every other item, including
 * objects that are not GenericNamedItem at all, gets the style named by NormalItemStyleKey. Both
 * keys are looked up as resources from the item's container, so they must resolve from there.
 */
using System.Windows;
using System.Windows.Controls;
using WelroLio.Core.ColorObjects;

namespace WelroLio.UI.Controls
{
    public class GenericNamedItemStyleSelector : StyleSelector
    {
        public GenericNamedItemStyleSelector()
        {
            NormalItemStyleKey = "isEnabledDataBoundStyle";
            SeparatorItemStyleKey = "separatorStyle";
        }

        public string NormalItemStyleKey { get; set; }
        public string SeparatorItemStyleKey { get; set; }
        public override Style SelectStyle(object item, DependencyObject container)
        {
            var genericNamedItem = item as GenericNamedItem;
            return genericNamedItem != null ? FindStyleInGenericNamedItem(genericNamedItem, container) : FindNormalItemStyle(container);
        }

        private Style FindNormalItemStyle(DependencyObject container)
        {
            // FindResource searches upward from the container through the resource dictionaries
            // and then the application resources, and throws when the key is not found.
            return (Style)((FrameworkElement)container).FindResource(NormalItemStyleKey);
        }

        private Style FindStyleInGenericNamedItem(GenericNamedItem genericNamedItem, DependencyObject container)
        {
            if (genericNamedItem.IsSeparator)
                return (Style)((FrameworkElement)container).FindResource(SeparatorItemStyleKey);

            return FindNormalItemStyle(container);
        }
    }
}
