using System.Windows.Input;
using WelroLio.Core.Config;
using WelroLio.Core.Models;
using WelroLio.UI.Command;
using WelroLio.UI.Core;

namespace WelroLio.Core.UI
{
    /// <summary>
    /// This class provides a view model to the quit button at the top-right of the main app.  No use of the mediator pattern here,
    /// even though this object needs to notify the main app to quit, because it would just make everything more complicated.
    /// </summary>
    [InjectedSingleton]
    public class AppQuitViewModel : IAppQuitViewModel, IAppQuitViewModelPluginBase
    {
        private readonly IAppQuitRequestTracker _appQuitRequestTracker;
        private readonly IAppQuitViewModelPlugin _appQuitViewModelPlugin;
        private ICommand _quitCommand;

        public AppQuitViewModel(IAppQuitRequestTracker appQuitRequestTracker, IAppPluginLoader appPluginLoader)
        {
            _appQuitRequestTracker = appQuitRequestTracker;
            // The loaded plugin wins over the container lookup. If both yield null, the quit
            // command falls back to a RelayCommand calling RequestQuit.
            _appQuitViewModelPlugin = appPluginLoader.LoadSingleOptionalPluginInstance<IAppQuitViewModelPlugin>();
            if (_appQuitViewModelPlugin == null)
            {   // Fallback to client code defined interface plugin if it exists.
                _appQuitViewModelPlugin = InjectionContainerHolder.TryGetInstance<IAppQuitViewModelPlugin>();
            }
        }

        public ICommand QuitCommand
        {
            // Sets and returns QuitCommand which has a backing field.  Using this pattern instead of
            // lazy instantiation to avoid race conditions and still have a thread-safe singleton.
            get { return _quitCommand ?? GenerateQuitCommand(); }
        }

        /// Returns and sets <see cref="QuitCommand"/> which has a backing field.  If the backing field is present, then this method is
        /// just returning it without needing to instantiate a new ICommand.  Though this method isn't explicitly thread-safe, it is
        /// safe in that there really isn't a problem if two different threads each request an <see cref="ICommand"/> and get
        /// different instantiations. 
        private ICommand GenerateQuitCommand()
        {
            // A plugin's own command replaces the default entirely. The result is cached, so later
            // reads return this same instance.
            _quitCommand = _appQuitViewModelPlugin == null
                               ? new RelayCommand(_appQuitRequestTracker.RequestQuit)
                               : _appQuitViewModelPlugin.QuitCommand;
            return _quitCommand;
        }
    }
}
