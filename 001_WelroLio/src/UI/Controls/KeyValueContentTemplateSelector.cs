using System.Windows;
using System.Windows.Controls;
using WelroLio.UI.Core;

namespace WelroLio.UI.Controls
{
    /// <summary>
    /// Template Selector for dealing with named and unnamed (key-value) lists.
    /// </summary>
    public class KeyValueContentTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Groups whose Name is null or empty use NoNameDataTemplate instead.
        /// </summary>
        public DataTemplate NamedDataTemplate { get; set; }
        public DataTemplate NoNameDataTemplate { get; set; }

        /// <see cref="T:System.Windows.Controls.DataTemplateSelector"/>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // assert item type
            var keyValueGroup = item as ListInfoGroup<KeyValueListInfoItem>;
            // Items that are not key-value groups get no template from this selector.
            if (keyValueGroup == null)
                return null;
            // determine correct template
            var dataTemplate = string.IsNullOrEmpty(keyValueGroup.Name) ? NoNameDataTemplate : NamedDataTemplate;
            return dataTemplate;
        }
    }
}
