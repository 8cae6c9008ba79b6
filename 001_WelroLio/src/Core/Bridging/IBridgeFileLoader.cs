/*
 * Declares getting a bridge palette by its name.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Bridging
{
    public interface IBridgeFileLoader
    {
        Palette GetBridgePalette(string name);
    }
}
