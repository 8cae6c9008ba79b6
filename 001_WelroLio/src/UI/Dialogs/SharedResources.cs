using System.Windows;

namespace WelroLio.UI.Dialogs
{
    /// <summary>
    /// UsesDefaultResource, set on a window, merges the application's default resources (those App.xaml
    /// merges) into the window's own resources, so a window shown before or after the main window
    /// (the splash) still finds them.
    /// </summary>
    public static class SharedResources
    {
        public static readonly DependencyProperty UsesDefaultResourceProperty =
            DependencyProperty.RegisterAttached("UsesDefaultResource", typeof(bool), typeof(SharedResources),
                                                new PropertyMetadata(false, OnUsesDefaultResourceChanged));

        private static void OnUsesDefaultResourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as FrameworkElement;
            if (element != null && (bool)e.NewValue && Application.Current != null)
            {
                element.Resources.MergedDictionaries.Add(Application.Current.Resources);
            }
        }
    }
}
