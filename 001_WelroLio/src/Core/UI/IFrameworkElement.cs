/*
 * Lists the Loaded event, DataContext and Dispatcher, which a WPF FrameworkElement already exposes
 * with these exact signatures.
 */
using System.Windows;
using System.Windows.Threading;

namespace WelroLio.Core.UI
{
    public interface IFrameworkElement
    {
        event RoutedEventHandler Loaded;

        // Inherited Properties:
        object DataContext { get; set; }
        Dispatcher Dispatcher { get; }
    }
}
