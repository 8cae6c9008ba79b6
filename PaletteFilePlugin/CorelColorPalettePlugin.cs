/*
 * Imports and exports Corel colour text files through the injected converter, which both parses
 * and writes them. Only sRGB colours are advertised.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Serialization;

namespace WelroLio.PaletteFilePlugin
{
    public interface ICorelColorPalettePlugin : IPaletteFileImportExportPlugin
    {
    }

    /// <summary>
    /// Corel colour set text files (".txt": one "R:..., G:..., B:...  name" line per colour).
    /// </summary>
    [InjectedSingleton]
    public class CorelColorPalettePlugin : PaletteFilePluginBase, ICorelColorPalettePlugin
    {
        public const string UniqueId = "CorelColor";

        private readonly ICorelPaletteConverter _converter;

        public CorelColorPalettePlugin(ICorelPaletteConverter converter)
            : base(new FileImportExportOption(UniqueId, FileImportExportTypes.CorelColor, FileExtensions.TextExtension, "Corel",
                "Corel color palette", true, true, false, ColorSpaces.sRgb))
        {
            _converter = converter;
        }

        public override IList<IPalette> ImportPaletteFile(string filePath, PaletteOrigins defaultPaletteOrigin, PaletteTypes defaultPaletteType,
            ColorLoadMode colorLoadMode = ColorLoadMode.SolidsAndTints)
        {
            var palette = _converter.ConvertFromFile(filePath);
            // The converter's palette gets the caller's default type, unlike the binary plug-in,
            // which keeps the stored type.
            palette.PaletteType = defaultPaletteType;
            return WithOrigin(new[] { palette }, defaultPaletteOrigin);
        }

        public override bool ExportPaletteFile(IPalette palette, string filePath, IPaletteExportSettings exportSettings)
        {
            // Returns true once the converter returns. The palette must be the concrete Palette
            // type for the cast to succeed.
            _converter.ConvertToFile((Palette)palette, exportSettings, filePath);
            return true;
        }
    }
}
