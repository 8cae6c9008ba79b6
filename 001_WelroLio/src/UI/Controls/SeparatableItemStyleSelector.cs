using System.Windows;
using System.Windows.Controls;
using WelroLio.UI.Views;

namespace WelroLio.UI.Controls
{
    /// <summary>
    /// Selector for chosing between separators and normal items.
    /// </summary>
    public class SeparatableItemStyleSelector : StyleSelector
    {
        /// <summary>
        /// Default resource keys; set the properties to use other keys before styles are selected.
        /// </summary>
        public SeparatableItemStyleSelector()
        {
            NormalItemStyleKey = "normalMenuItemStyle";
            SeparatorItemStyleKey = "separatorStyle";
        }

        /// <summary>
        /// Gets or sets the string reference to normal style resource.
        /// </summary>
        /// <value>String key for the style resource</value>
        public string NormalItemStyleKey { get; set; }

        /// <summary>
        /// Gets or sets the string reference to separator style resource.
        /// </summary>
        /// <value>String key for the style resource</value>
        public string SeparatorItemStyleKey { get; set; }

        /// <see cref="T:System.Windows.Controls.StyleSelector"/>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            var exportCommandItem = item as ISeparatableItem;
            if (exportCommandItem != null)
                // handle ISeparatableItem objects
                return FindStyleInAppExportCommandItem(exportCommandItem, container);
            // no ISeparatableItem to be found, so mark as normal item
            return FindNormalItemStyle(container);
        }

        private static Style FindStyleInContainer(DependencyObject container, string styleKey)
        {
            // The container must be a FrameworkElement. FindResource throws when the key is not
            // found, so a missing style raises an exception rather than returning null.
            return (Style)((FrameworkElement)container).FindResource(styleKey);
        }

        private Style FindNormalItemStyle(DependencyObject container)
        {
            return FindStyleInContainer(container, NormalItemStyleKey);
        }

        private Style FindStyleInAppExportCommandItem(ISeparatableItem separatableItem, DependencyObject container)
        {
            // Only items reporting IsSeparator take the separator style. Every other item,
            // separatable or not, shares the normal style.
            if (separatableItem.IsSeparator)
                return FindStyleInContainer(container, SeparatorItemStyleKey);
            return FindNormalItemStyle(container);
        }
    }
}
