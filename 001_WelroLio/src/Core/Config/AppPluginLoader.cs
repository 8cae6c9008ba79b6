/*
 * Loads one instance of a plugin interface from the default plugin folder. It restricts the search
 * to files built from the "App" prefix, "Plugin" and ".dll", and filters through the app-level
 * assembly processor. The required and optional entry points differ only in whether finding no
 * plugin is allowed.
 */
using System.Diagnostics;

namespace WelroLio.Core.Config
{
   [InjectedSingleton]
   public class AppPluginLoader : IAppPluginLoader
   {
      // ReSharper disable once InconsistentNaming
      private const string AppPluginFilePrefix = "App";
      private readonly IPluginLoader _pluginLoader;
      private readonly IAppPluginAssemblyProcessor _appPluginAssemblyProcessor;

      public AppPluginLoader(IPluginLoader pluginLoader, IAppPluginAssemblyProcessor appPluginAssemblyProcessor)
      {
         _pluginLoader = pluginLoader;
         _appPluginAssemblyProcessor = appPluginAssemblyProcessor;
      }

      public T LoadSinglePluginInstance<T>()
      {
         return LoadSinglePluginInstance<T>(false);
      }

      public T LoadSingleOptionalPluginInstance<T>()
      {
         return LoadSinglePluginInstance<T>(true);
      }

      /// <summary>
      /// All loading rules come from the shared plugin loader, and this class only fixes the
      /// folder, the name pattern and the filter.
      /// </summary>
      public T LoadSinglePluginInstance<T>(bool allowZeroPlugins)
      {
         return _pluginLoader.LoadSinglePluginInstance<T>(_pluginLoader.DefaultPluginBasePath, AppPluginFilePrefix, "Plugin", ".dll", _appPluginAssemblyProcessor, allowZeroPlugins);
      }

      [Conditional("DEBUG")]
      public void ReadAppLevel()
      {
      }
   }
}
