/*
 * Tells shutdown whether device palettes should be stored.
 */
using WelroLio.Core.Config;

namespace WelroLio.Core.Config
{
    public interface IAppShutdownPlugin
    {
        bool ShouldStoreDevicePalettes { get; }
    }
}
