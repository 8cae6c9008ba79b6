/*
 * Loads one plugin instance of type T through the plugin loader during construction and keeps it
 * for subclasses. ResetAppLevel reloads it, and because it is marked Conditional("DEBUG"), calls
 * to it are compiled out of builds without DEBUG.
 */
using System.Diagnostics;
using WelroLio.Core.Interop;

namespace WelroLio.Core.Config
{
    public abstract class BaseAppLevelModel<T>
    {
        protected T _appLevelModelPlugin;

        private readonly IAppPluginLoader _appPluginLoader;


        protected BaseAppLevelModel(IAppPluginLoader appPluginLoader)
        {
            _appPluginLoader = appPluginLoader;
            LoadAppLevelModelPlugin();
        }

        [Conditional("DEBUG")]
        public void ResetAppLevel()
        {
            LoadAppLevelModelPlugin();
        }

        private void LoadAppLevelModelPlugin()
        {
            _appLevelModelPlugin = _appPluginLoader.LoadSinglePluginInstance<T>();
        }
    }
}
