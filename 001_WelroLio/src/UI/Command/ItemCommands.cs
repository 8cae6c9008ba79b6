/*
 * Declares the routed commands for item-tree actions as shared static instances. Each one is
 * registered under its name with ItemCommands as the owner type, so WPF command bindings and
 * command references can match it. The commands hold no logic of their own. Whatever
 * CommandBinding handles them runs the work, and none of them carries an input gesture here.
 */
using System.Windows.Input;

namespace WelroLio.UI.Command
{
    public static class ItemCommands
    {
        /// <summary>
        /// The first constructor argument is the command's name used to identify it, and the second
        /// is the owner type under which WPF registers it.
        /// </summary>
        public static readonly RoutedCommand BrowseSearchResultsCommand = new RoutedCommand("BrowseSearchResults",
                                                                                            typeof (ItemCommands));
        public static readonly RoutedCommand BrowseImageViewCommand = new RoutedCommand("BrowseImageView",
                                                                                        typeof (ItemCommands));
        public static readonly RoutedCommand CreateFolderCommand = new RoutedCommand("CreateFolder",
                                                                                     typeof (ItemCommands));
        public static readonly RoutedCommand RemoveItemCommand = new RoutedCommand("RemoveItem", typeof (ItemCommands));
        public static readonly RoutedCommand SelectFirstItemCommand = new RoutedCommand("SelectFirstItem",
                                                                                        typeof (ItemCommands));
        public static readonly RoutedCommand SelectItemCommand = new RoutedCommand("SelectItem", typeof (ItemCommands));
        public static readonly RoutedCommand SelectNoItemCommand = new RoutedCommand("SelectNoItem",
                                                                                     typeof (ItemCommands));
        public static readonly RoutedCommand RenameItemCommand = new RoutedCommand("RenameItem", typeof (ItemCommands));
        public static readonly RoutedCommand MoveItemToFolderCommand = new RoutedCommand("MoveItemToFolder",
                                                                                         typeof (ItemCommands));
    }
}
