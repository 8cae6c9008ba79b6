using WelroLio.Core.ColorObjects;
using System.Collections.Generic;

namespace WelroLio.Core.ImportExport
{
    public interface IPaletteFileImporter
    {
        /// <summary>
        /// The default load mode reads solids and tints; a file can give more than one palette.
        /// </summary>
        IList<IPalette> ImportPaletteFile(string filePath, PaletteOrigins defaultPaletteOrigin, PaletteTypes defaultPaletteType, ColorLoadMode colorLoadMode = ColorLoadMode.SolidsAndTints);
        bool LoadColorData(IPalette palette, bool shouldLoadTintColors); // this is for lampposts and plugins; always LoadColorData, then LoadColorFileData, not vice versa!
        bool LoadColorFileData(IPalette palette); // loads colorfiledata but NOT colordata.
    }
}
