/*
 * Passes startup questions to an optional startup plugin and falls back to defaults when no plugin
 * is loaded.
 */
using WelroLio.Core.Utility;

namespace WelroLio.Core.Config {
   [InjectedSingleton]
   public class StartupShutdownPluginModel : IStartupShutdownPluginModel {
      private readonly IAppStartupPlugin _startupPlugin;

      public StartupShutdownPluginModel(IAppPluginLoader appPluginLoader) {
         // Null when no plugin is found; this is decided once, at construction.
         _startupPlugin = appPluginLoader.LoadSingleOptionalPluginInstance<IAppStartupPlugin>();
      }

      private bool HasStartupPlugin {
         get { return _startupPlugin != null; }
      }

      public bool ShouldLoadDevicePalettes {
         get {
            // With no plugin, device palettes are loaded by default.
            if (!HasStartupPlugin)
               return true;

            return _startupPlugin.ShouldLoadDevicePalettes;
         }
      }

      public void LoadAdditionalSystemPalettes() {
         if (!HasStartupPlugin)
            return;

         _startupPlugin.LoadAdditionalSystemPalettes();
      }

      public bool ShouldStoreDevicePalettes {
         // Storing device palettes follows the same answer as loading them.
         get { return ShouldLoadDevicePalettes; }
      }
   }
}
