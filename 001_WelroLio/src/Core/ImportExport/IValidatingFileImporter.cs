using System.Collections.Generic;
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;

namespace WelroLio.Core.ImportExport
{
    // Not InjectByDefaultUsing, because needs to be accessed from plugins

    public interface IValidatingFileImporter
    {
        /// <summary>
        /// Both overloads parse and then validate; the string form takes file content, not a path.
        /// </summary>
        IList<Palette> ReadFromFileAndValidate(string filePath, PaletteTypes paletteType);
        IList<Palette> ReadFromStringAndValidate(string fileContent, PaletteTypes paletteType);
    }
}
