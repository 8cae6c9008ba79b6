/*
 * Imports and exports palettes as binary files using the injected binary serializer. Unlike the
 * text and Adobe plug-ins, it supports five colour spaces.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Serialization;

namespace WelroLio.PaletteFilePlugin
{
    public interface IBinaryPalettePlugin : IPaletteFileImportExportPlugin
    {
    }

    /// <summary>
    /// Binary palette files (".bplt"): the whole palette object, as the library stores its
    /// palettes when binary storage is chosen. The palette keeps the type it was written with.
    /// </summary>
    [InjectedSingleton]
    public class BinaryPalettePlugin : PaletteFilePluginBase, IBinaryPalettePlugin
    {
        public const string UniqueId = "BinaryPalette";
        public const string BinaryPaletteExtension = ".bplt";

        private readonly IPaletteBinarySerializer _serializer;

        public BinaryPalettePlugin(IPaletteBinarySerializer serializer)
            : base(new FileImportExportOption(UniqueId, FileImportExportTypes.BinaryPalette, BinaryPaletteExtension, "Binary palette",
                "Binary palette", true, true, true, ColorSpaces.Lab, ColorSpaces.Lch, ColorSpaces.Spectral, ColorSpaces.sRgb, ColorSpaces.Cmyk))
        {
            _serializer = serializer;
        }

        public override IList<IPalette> ImportPaletteFile(string filePath, PaletteOrigins defaultPaletteOrigin, PaletteTypes defaultPaletteType,
            ColorLoadMode colorLoadMode = ColorLoadMode.SolidsAndTints)
        {
            // The type stored in the file is kept, so defaultPaletteType is not applied. Only the
            // origin is set.
            return WithOrigin(new[] { _serializer.ReadPalette(filePath) }, defaultPaletteOrigin);
        }

        public override bool ExportPaletteFile(IPalette palette, string filePath, IPaletteExportSettings exportSettings)
        {
            // Returns true whenever WritePalette returns without throwing. The palette must be the
            // concrete Palette type for the cast to succeed.
            _serializer.WritePalette((Palette)palette, filePath);
            return true;
        }
    }
}
