/*
 * Imports and exports CxF3 palette files by passing the file path to the injected CxF3 converter.
 * The base class holds the single file option and sets the requested origin on each palette read.
 * The option shares the .cxf extension with the CxF2 plug-in, so only its id and its Cxf3 type
 * tell the two apart. Its colour space list includes AdobeRgb but not Cmyk, Html or Munsell.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Serialization;

namespace WelroLio.PaletteFilePlugin
{
    public interface ICxf3PalettePlugin : IPaletteFileImportExportPlugin
    {
    }

    /// <summary>
    /// CxF3 files (".cxf"), through the CxF3 converter. Its id is the one FileImporterExporter
    /// asks for when colour file data is CxF3.
    /// </summary>
    [InjectedSingleton]
    public class Cxf3PalettePlugin : PaletteFilePluginBase, ICxf3PalettePlugin
    {
        /// <summary>
        /// The id that marks this option as the CxF3 one, since the file extension matches the CxF2
        /// plug-in's.
        /// </summary>
        public const string UniqueId = "CxF3";

        private readonly ICxf3PaletteConverter _converter;

        public Cxf3PalettePlugin(ICxf3PaletteConverter converter)
            : base(new FileImportExportOption(UniqueId, FileImportExportTypes.Cxf3, FileExtensions.CxfExtension, "CxF3",
                "CxF3 color exchange format", true, true, true, ColorSpaces.Lab, ColorSpaces.Lch, ColorSpaces.Spectral, ColorSpaces.sRgb, ColorSpaces.AdobeRgb))
        {
            _converter = converter;
        }

        public override IList<IPalette> ImportPaletteFile(string filePath, PaletteOrigins defaultPaletteOrigin, PaletteTypes defaultPaletteType,
            ColorLoadMode colorLoadMode = ColorLoadMode.SolidsAndTints)
        {
            // Palettes come back as the converter built them, apart from PaletteOrigin, which
            // WithOrigin overwrites on every palette.
            return WithOrigin(_converter.ReadFromFile(filePath, defaultPaletteType), defaultPaletteOrigin);
        }

        public override bool ExportPaletteFile(IPalette palette, string filePath, IPaletteExportSettings exportSettings)
        {
            // The cast throws InvalidCastException for an IPalette that is not a Palette. The
            // method returns true whenever the write does not throw.
            _converter.WritePaletteToFile((Palette)palette, filePath, exportSettings);
            return true;
        }
    }
}
