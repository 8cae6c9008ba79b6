/*
 * Reads and writes compressed CxF2 palette files by pairing two injected services. On import the
 * file data compressor returns the file's decompressed bytes, which are decoded as UTF-8 text and
 * passed to the CxF2 converter. On export the converter's text is encoded as UTF-8 and passed back
 * to the compressor to write. Imported palettes get the caller's origin through the base class's
 * WithOrigin. Text that cannot be read becomes an ApplicationException naming the path rather than
 * an empty list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Compression;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Serialization;

namespace WelroLio.PaletteFilePlugin
{
    public interface ICxf2CompressedPalettePlugin : IPaletteFileImportExportPlugin
    {
    }

    /// <summary>
    /// Gzip-compressed CxF2 files (".cxfz"), as the library stores its palettes when compression is
    /// chosen: the CxF2 converter reads and writes the text, the file data compressor packs it.
    /// </summary>
    [InjectedSingleton]
    public class Cxf2CompressedPalettePlugin : PaletteFilePluginBase, ICxf2CompressedPalettePlugin
    {
        /// <summary>
        /// Id of this plug-in's single file option. It differs from the plain CxF2 plug-in's
        /// "CxF2", so the two options stay distinct even though both carry CxF2 text.
        /// </summary>
        public const string UniqueId = "CxF2Compressed";

        /// <summary>
        /// The same converter type as the plain CxF2 plug-in. Here it is only given strings,
        /// because the compressor owns the file access.
        /// </summary>
        private readonly ICxf2PaletteConverter _converter;
        private readonly IFileDataCompressor _fileDataCompressor;

        public Cxf2CompressedPalettePlugin(ICxf2PaletteConverter converter, IFileDataCompressor fileDataCompressor)
            : base(new FileImportExportOption(UniqueId, FileImportExportTypes.Cxf2Compressed, DefaultFileExtensionProvider.CompressedCxfExtension,
                "CxF2 compressed", "Compressed CxF2 color exchange format", true, true, true,
                ColorSpaces.Lab, ColorSpaces.Lch, ColorSpaces.Spectral, ColorSpaces.sRgb, ColorSpaces.Cmyk, ColorSpaces.Html, ColorSpaces.Munsell))
        {
            _converter = converter;
            _fileDataCompressor = fileDataCompressor;
        }

        public override IList<IPalette> ImportPaletteFile(string filePath, PaletteOrigins defaultPaletteOrigin, PaletteTypes defaultPaletteType,
            ColorLoadMode colorLoadMode = ColorLoadMode.SolidsAndTints)
        {
            var bytes = _fileDataCompressor.ReadAndDecompressBytesFromFile(filePath, true);
            // Either a null byte array or a null palette list from the converter ends at the
            // exception below. Decoding as UTF-8 matches the encoding ExportPaletteFile uses when
            // writing.
            var palettes = bytes == null ? null : _converter.ReadFromString(Encoding.UTF8.GetString(bytes), defaultPaletteType);
            if (palettes == null)
            {
                throw new ApplicationException(string.Format("[{0}] is not a compressed CxF2 file.", filePath));
            }
            // WithOrigin sets PaletteOrigin on each palette and copies them into a new list of
            // IPalette.
            return WithOrigin(palettes, defaultPaletteOrigin);
        }

        public override bool ExportPaletteFile(IPalette palette, string filePath, IPaletteExportSettings exportSettings)
        {
            // The cast throws InvalidCastException for any IPalette that is not a Palette. The
            // method returns true whenever the convert and write calls return without throwing.
            var cxf = _converter.WritePaletteToString((Palette)palette, exportSettings);
            _fileDataCompressor.CompressAndWriteBytesToFile(Encoding.UTF8.GetBytes(cxf), filePath, true);
            return true;
        }
    }
}
