/*
 * Reports whether code runs inside a XAML designer by reading the default value in the design-mode
 * property's metadata for DependencyObject.
 */
using System.ComponentModel;
using System.Windows;

namespace WelroLio.Core.UI
{
    public static class DesignModeHelper
    {
        public static bool IsInDesignMode
        {
            get
            {
                return (bool)DependencyPropertyDescriptor.FromProperty(DesignerProperties.IsInDesignModeProperty, typeof(DependencyObject)).Metadata.DefaultValue;
            }
        }
    }
}
