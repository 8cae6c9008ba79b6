using System;
using System.Windows;

namespace WelroLio.UI
{
    /// <summary>
    /// The attached UsesDefaultResource property: set to true on a window, it merges the program's
    /// default resource dictionary (UI/Resources/DefaultResources.xaml) into the window's resources.
    /// </summary>
    public static class SharedResources
    {
        private static ResourceDictionary _defaultResources;

        public static readonly DependencyProperty UsesDefaultResourceProperty =
            DependencyProperty.RegisterAttached("UsesDefaultResource", typeof(bool), typeof(SharedResources),
                new PropertyMetadata(false, OnUsesDefaultResourceChanged));

        public static bool GetUsesDefaultResource(DependencyObject element)
        {
            return (bool)element.GetValue(UsesDefaultResourceProperty);
        }

        public static void SetUsesDefaultResource(DependencyObject element, bool value)
        {
            element.SetValue(UsesDefaultResourceProperty, value);
        }

        /// <summary>
        /// One instance, shared by every window that uses it.
        /// </summary>
        public static ResourceDictionary DefaultResources
        {
            get
            {
                return _defaultResources ?? (_defaultResources = new ResourceDictionary
                {
                    Source = new Uri("/DigitalBridgeLib;component/src/UI/Resources/DefaultResources.xaml", UriKind.Relative)
                });
            }
        }

        private static void OnUsesDefaultResourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as FrameworkElement;
            if (element == null || !(bool)e.NewValue || element.Resources.MergedDictionaries.Contains(DefaultResources))
            {
                return;
            }
            element.Resources.MergedDictionaries.Add(DefaultResources);
        }
    }
}
