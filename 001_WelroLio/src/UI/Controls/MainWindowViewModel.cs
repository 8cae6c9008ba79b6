/*
 * View model for the main window. It exposes the activation title text and an optional Tools menu
 * item. The item comes from a plugin that is loaded once when the view model is constructed.
 */
using System.Windows.Controls;
using WelroLio.Core.Config;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.UI.Dialogs;

namespace WelroLio.UI.Controls
{
    [InjectedSingleton]
    public class MainWindowViewModel : IMainWindowViewModel
    {
        private readonly IActivationViewModel _activationModel;
        private readonly IToolsMenuItemProvider _toolsMenuItemProvider;

        public MainWindowViewModel(IActivationViewModel activationModel, IAppPluginLoader appPluginLoader)
        {
            _activationModel = activationModel;
            // The provider is resolved once here; if no plugin supplies one, it stays null for the
            // life of this singleton.
            _toolsMenuItemProvider = appPluginLoader.LoadSingleOptionalPluginInstance<IToolsMenuItemProvider>();
        }

        public string ActivateFunctionText
        {
            get { return _activationModel.GetActivationTitle(false); }
        }

        public MenuItem ToolsPluginMenuItem
        {
            get
            {
                if (_toolsMenuItemProvider == null)
                {
                    // A null result tells the toolbar menu to skip inserting the Tools entry.
                    return null;
                }

                return _toolsMenuItemProvider.MenuItem;
            }
        }
    }
}
