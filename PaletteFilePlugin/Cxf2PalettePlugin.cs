/*
 * Imports and exports uncompressed CxF2 palette files by handing the file path straight to the
 * injected CxF2 converter. The base class keeps the one file option built in the constructor and
 * stamps the requested origin on every palette that is read.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Serialization;

namespace WelroLio.PaletteFilePlugin
{
    public interface ICxf2PalettePlugin : IPaletteFileImportExportPlugin
    {
    }

    /// <summary>
    /// CxF2 files (".cxf", as the library stores its palettes), through the CxF2 converter.
    /// </summary>
    [InjectedSingleton]
    public class Cxf2PalettePlugin : PaletteFilePluginBase, ICxf2PalettePlugin
    {
        public const string UniqueId = "CxF2";

        private readonly ICxf2PaletteConverter _converter;

        public Cxf2PalettePlugin(ICxf2PaletteConverter converter)
            : base(new FileImportExportOption(UniqueId, FileImportExportTypes.Cxf2, FileExtensions.CxfExtension, "CxF2",
                "CxF2 color exchange format", true, true, true, ColorSpaces.Lab, ColorSpaces.Lch, ColorSpaces.Spectral, ColorSpaces.sRgb, ColorSpaces.Cmyk, ColorSpaces.Html, ColorSpaces.Munsell))
        {
            _converter = converter;
        }

        public override IList<IPalette> ImportPaletteFile(string filePath, PaletteOrigins defaultPaletteOrigin, PaletteTypes defaultPaletteType,
            ColorLoadMode colorLoadMode = ColorLoadMode.SolidsAndTints)
        {
            // Nothing here checks the converter's result. If it returned null, the foreach in
            // WithOrigin would throw a NullReferenceException rather than the ApplicationException
            // the compressed plug-in raises.
            return WithOrigin(_converter.ReadFromFile(filePath, defaultPaletteType), defaultPaletteOrigin);
        }

        public override bool ExportPaletteFile(IPalette palette, string filePath, IPaletteExportSettings exportSettings)
        {
            // Export needs a concrete Palette, and the cast throws otherwise. The result is true
            // whenever the converter returns without throwing.
            _converter.WritePaletteToFile((Palette)palette, filePath, exportSettings);
            return true;
        }
    }
}
