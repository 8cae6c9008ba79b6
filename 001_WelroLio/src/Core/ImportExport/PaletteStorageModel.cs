/*
 * Saves palettes to disk and loads them back, using the storage format set in the options model.
 * That format picks both the file extension and the writer: the two CXF formats go through the CXF
 * converter and Binary goes through the binary serializer. Loading hands the path to the file
 * importer, then stamps each returned palette with the path it came from. GetPaletteSavePath and
 * StorePalette each read the option separately, so a palette is written with the extension of the
 * format in force at the time of the call.
 */
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.Bridging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.Serialization;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ImportExport
{
    [InjectedSingleton]
    public class PaletteStorageModel : IPaletteStorageModel
    {
        private readonly IOptionsModel _optionsModel;
        private readonly ICxf2BridgePaletteConverter _cxf2PaletteConverter;
        private readonly IPaletteBinarySerializer _paletteBinarySerializer;
        private readonly IBridgeToItemNameResolver _bridgeNameToItemNameResolver;
        private readonly IFileUtility _fileUtility;
        private readonly IFileImporterExporter _fileImporterExporter;

        public PaletteStorageModel(IOptionsModel optionsModel, ICxf2BridgePaletteConverter cxf2PaletteConverter, IPaletteBinarySerializer paletteBinarySerializer, IBridgeToItemNameResolver bridgeNameToItemNameResolver, IFileUtility fileUtility, IFileImporterExporter fileImporterExporter)
        {
            _optionsModel = optionsModel;
            _cxf2PaletteConverter = cxf2PaletteConverter;
            _paletteBinarySerializer = paletteBinarySerializer;
            _bridgeNameToItemNameResolver = bridgeNameToItemNameResolver;
            _fileUtility = fileUtility;
            _fileImporterExporter = fileImporterExporter;
        }

        /// <summary>
        /// Builds the file name from the palette's ObjectId plus the format's extension, then
        /// combines it with rootPath; for example an ObjectId of 42 under Binary gives the name
        /// 42.bplt. Any format not listed in the switch throws ApplicationException.
        /// </summary>
        public string GetPaletteSavePath(Palette palette, string rootPath)
        {
            string extension;
            switch (_optionsModel.DataStorageFormat)
            {
                case DataStorageFormats.Cxf:
                    extension = ".cxf";
                    break;
                case DataStorageFormats.CxfCompressed:
                    extension = ".cxfz";
                    break;
                case DataStorageFormats.Binary:
                    extension = ".bplt";
                    break;
                default:
                    throw new System.ApplicationException("Unhandled DataStorageFormat");
            }

            string fileName = palette.ObjectId + extension;
            return _fileUtility.CombinePath(rootPath, fileName);
        }

        public void StorePalette(Palette palette, string rootPath)
        {
            var savePath = GetPaletteSavePath(palette, rootPath);
            switch (_optionsModel.DataStorageFormat)
            {
                case DataStorageFormats.Cxf:
                // Both CXF variants share one writer; here only the extension chosen by
                // GetPaletteSavePath differs between them.
                case DataStorageFormats.CxfCompressed:
                    _cxf2PaletteConverter.WritePaletteToFile(palette, savePath);
                    break;
                case DataStorageFormats.Binary:
                    _paletteBinarySerializer.WritePalette(palette, savePath);
                    break;
                default:
                    throw new System.ApplicationException("Unhandled DataStorageFormat");
            }
        }

        public IList<Palette> LoadPalettes(string loadFilePath, PaletteTypes paletteType)
        {
            var importInfo = new FileImportInfo { FilePath = loadFilePath };
            var importedPaletteItems = _fileImporterExporter.ImportFile(importInfo, paletteType);
            // Each imported item's Palette is cast to the concrete Palette type, so a value of any
            // other type throws InvalidCastException here.
            var importedPalettes = importedPaletteItems.Select(paletteItem => (Palette)paletteItem.Palette).ToList();
            SetLocalDataFilePath(loadFilePath, importedPalettes);

            // Only the first palette is name-resolved for generated bridge loads, so this path
            // expects the import to yield at least one palette; an empty list throws at the index.
            if (paletteType == PaletteTypes.GeneratedBridge)
            {
                _bridgeNameToItemNameResolver.ResolveAndSet(importedPalettes[0]);
            }

            return importedPalettes;
        }

        /// <summary>
        /// Overwrites LocalDataFilePath on every palette with the same load path, so palettes from
        /// a multi-palette file all share one path.
        /// </summary>
        private static void SetLocalDataFilePath(string loadFilePath, IList<Palette> importedPalettes)
        {
            foreach (var importedPalette in importedPalettes)
            {
                importedPalette.LocalDataFilePath = loadFilePath;
            }
        }
    }
}
