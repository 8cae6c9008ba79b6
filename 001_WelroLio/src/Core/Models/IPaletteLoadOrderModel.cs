/*
 * Declares access, per origin and type, to a palette load order file path and to its contents. The
 * contents are read as a map from string keys to lists of strings.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Models
{
    public interface IPaletteLoadOrderModel
    {
        IDictionary<string, IList<string>> ReadPaletteOrderDictionaryFile(PaletteOrigins paletteOrigin, PaletteTypes paletteType);
        string GetLoadOrderFilePath(PaletteOrigins paletteOrigin, PaletteTypes paletteType);
    }
}
