/*
 * Loads the images of a palette and returns a bool.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ImportExport
{
    public interface IPaletteImageLoader
    {
        bool LoadImages(IPalette palette);
    }
}
