/*
 * Reads CXF3 palettes from a file or from a string, and hands the list to the palette import
 * validator before returning it. Both methods return the same list object that was validated.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Serialization;

namespace WelroLio.Core.ImportExport
{
    [InjectedSingleton]
    public class ValidatingFileImporter : IValidatingFileImporter
    {
        readonly ICxf3PaletteConverter _cxf3PaletteConverter;
        readonly IPaletteImportValidator _paletteImportValidator;

        public ValidatingFileImporter(ICxf3PaletteConverter cxf3PaletteConverter, IPaletteImportValidator paletteImportValidator)
        {
            _cxf3PaletteConverter = cxf3PaletteConverter;
            _paletteImportValidator = paletteImportValidator;
        }

        public IList<Palette> ReadFromFileAndValidate(string filePath, PaletteTypes paletteType)
        {
            var palettes = _cxf3PaletteConverter.ReadFromFile(filePath, paletteType);
            _paletteImportValidator.Validate(palettes);
            return palettes;
        }

        public IList<Palette> ReadFromStringAndValidate(string fileContent, PaletteTypes paletteType)
        {
            var palettes = _cxf3PaletteConverter.ReadFromString(fileContent, paletteType);
            _paletteImportValidator.Validate(palettes);
            return palettes;
        }
    }
}
