/*
 * Code-behind for the main window's toolbar menu. After the XAML loads, it gives every top-level
 * menu item the shared "MenuItemStyle". It then inserts the optional plugin-supplied Tools entry,
 * taken from the view model, just after the pre-options separator. It also exposes the search
 * control to search hosts.
 */
using System.Windows.Controls;
using WelroLio.Core.Config;

namespace WelroLio.UI.Controls
{
    public partial class MainWindowToolbarMenu : ISearchControlHost
    {
        public MainWindowToolbarMenu()
        {
            InitializeComponent();
            var subItemMenuItemStyle = (System.Windows.Style)this.FindResource("MenuItemStyle");
            // The foreach casts each entry, so every top-level entry of _menu must be a MenuItem
            // or this throws.
            foreach (MenuItem topLevelMenuItem in _menu.Items)
            {
                topLevelMenuItem.Style = subItemMenuItemStyle;
            }

            // Must follow InitializeComponent, because the named menu fields and the view-model
            // resource only exist after it runs.
            InsertToolsPluginMenuItem();
        }
        
        private void InsertToolsPluginMenuItem()
        {
            var injectionObjectDataProvider = (InjectionObjectDataProvider)Resources["mainWindowViewModel"];
            var iMainWindowViewModel = (IMainWindowViewModel)injectionObjectDataProvider.ProvidedInstance;
            var toolsMenuItem = iMainWindowViewModel.ToolsPluginMenuItem;
            if (toolsMenuItem != null)
            {
                // With the separator at index 3, the plugin item goes to 4 and a new separator to
                // 5. If the separator is absent, IndexOf gives -1 and both go to the top.
                var menuItemIndex = _toolsMenuItem.Items.IndexOf(_preOptionsSeparator);
                _toolsMenuItem.Items.Insert(++menuItemIndex, toolsMenuItem);
                _toolsMenuItem.Items.Insert(++menuItemIndex, new Separator());
            }
        }

        #region Implementation of ISearchControlHost

        public SearchControl SearchControl
        {
            get { return _searchControl; }
        }

        #endregion
    }
}
