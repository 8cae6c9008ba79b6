/*
 * Tells startup whether to load device palettes, and loads additional system palettes.
 */
using WelroLio.Core.Config;

namespace WelroLio.Core.Config
{
    public interface IAppStartupPlugin
    {
        bool ShouldLoadDevicePalettes { get; }
        void LoadAdditionalSystemPalettes();
    }
}
