/*
 * Declares routed commands for starting, cancelling and resetting a search; they hold no logic
 * until some binding handles them.
 */
using System.Windows.Input;

namespace WelroLio.UI.Command {
    public static class SearchCommands {
        public static readonly RoutedCommand StartSearchCommand = new RoutedCommand("StartSearch", typeof(SearchCommands));
        public static readonly RoutedCommand CancelSearchCommand = new RoutedCommand("CancelSearch", typeof(SearchCommands));
        public static readonly RoutedCommand ResetSearchCommand = new RoutedCommand("ResetSearch", typeof(SearchCommands));
    }
}
