/*
 * Stores palettes under a root path, gives the save path for a palette, and loads palettes of a
 * given type from a file.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;

namespace WelroLio.Core.ImportExport
{
    public interface IPaletteStorageModel
    {
        string GetPaletteSavePath(Palette palette, string rootPath);
        void StorePalette(Palette palette, string rootPath);
        IList<Palette> LoadPalettes(string loadFilePath, PaletteTypes paletteType);
    }
}
