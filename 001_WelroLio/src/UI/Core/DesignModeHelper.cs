/*
 * Reports whether the code is running in a XAML designer by reading the default metadata value of
 * IsInDesignMode, which designers set to true.
 */
using System.ComponentModel;
using System.Windows;
namespace WelroLio.UI.Core {
    public static class DesignModeHelper {
        public static bool IsInDesignMode {
            get {
                return (bool) DependencyPropertyDescriptor.FromProperty(DesignerProperties.IsInDesignModeProperty,
                    typeof (DependencyObject)).Metadata.DefaultValue;
            }
        }
    }
}
