using log4net;
using WelroLio.Core.Bridging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace WelroLio.Core.Serialization
{
    /// <summary>
    /// Handles special maintenance of palette files stored on disk.
    /// </summary>
    public class PaletteFileHandler
    {
        /// <summary>
        /// All data paths are relative to the working directory, three levels up, so these methods
        /// only find their files when run from the expected build output folder.
        /// </summary>
        private const string BridgePaletteDataRootPath = @"..\..\..\DigitalBridge\Resources\Bridge Palettes\";

        private const string SystemPaletteDataRootPath = @"..\..\..\DigitalBridge\Resources\System Palettes\";

        private const string OemPalettesPath = @"..\..\..\Resources\OEM Palettes\";

        private const string PalettesForRegistrationPath = @"..\..\..\Resources\Palettes For Registration\";

        private const string RawDataRootPath = @"..\..\..\Resources\Raw Color Data\";

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;
        private static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;
        
        /// <summary>
        /// Base names of the bridge CSV files in the raw data folder; ".csv" is appended when
        /// reading.
        /// </summary>
        private static readonly string[] BridgeFilesToConvert = 
        {
            "ZENVIRA+ Color Bridge Coated",
            "ZENVIRA+ Color Bridge Uncoated",
        };

        private readonly ICsvPaletteConverter _csvPaletteConverter;
        private readonly ICxf2PaletteConverter _cxf2PaletteConverter;
        private readonly IPaletteMerger _paletteMerger;
        private readonly IBridgePaletteVerifier _bridgePaletteVerifier;
        private readonly Utility.IFileUtility _fileUtility;
        private readonly ImportExport.IFilePathChecker _filePathChecker;
        private readonly IObjectIdCopier _objectIdCopier;

        /// <summary>
        /// Creates a new instance with the given dependencies.
        /// </summary>
        /// <param name="csvPaletteConverter">For converting CSV data to a palette.</param>
        /// <param name="cxf2PaletteConverter">For converting CXF data to a palette.</param>
        /// <param name="paletteMerger">For merging data from one palette to another.</param>
        /// <param name="bridgePaletteVerifier">For associating palette colors to related bridge colors.</param>
        /// <param name="fileUtility">For doing file system activity.</param>
        /// <param name="filePathChecker">For determining if a file path is writeable.</param>
        /// <param name="objectIdCopier">For copying reported IDs to another palette.</param>
        public PaletteFileHandler(ICsvPaletteConverter csvPaletteConverter, 
            ICxf2PaletteConverter cxf2PaletteConverter, IPaletteMerger paletteMerger, IBridgePaletteVerifier bridgePaletteVerifier,
            Utility.IFileUtility fileUtility, ImportExport.IFilePathChecker filePathChecker, IObjectIdCopier objectIdCopier)
        {
            _csvPaletteConverter = csvPaletteConverter;
            _cxf2PaletteConverter = cxf2PaletteConverter;
            _paletteMerger = paletteMerger;
            _bridgePaletteVerifier = bridgePaletteVerifier;
            _fileUtility = fileUtility;
            _filePathChecker = filePathChecker;
            _objectIdCopier = objectIdCopier;
        }

        /// <summary>
        /// Acts on the palette files.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        public void Handle()
        {
            RecreateSystemPalettesFromCsvData();
        }

        /// <summary>
        /// Recreates the system palette CXF files from data in CSV files.
        /// </summary>
        private void RecreateSystemPalettesFromCsvData()
        {
            // The CSV conversion must run first: the merge step reads the CxF files that this
            // conversion writes into the registration folder.
            ConvertCsvFileToPalette();
            MergeZenviraSrgbHtmlData();
        }

        /// <summary>
        /// Converts the raw CSV color data files to palette files.
        /// </summary>
        private void ConvertCsvFileToPalette()
        {
            var csvImportSpecs = new[]
            {
                // Specify all the input details for our CSV file to CxF conversion.
                new CsvImportSpecification
                    {
                        // Each spec writes its palette into the registration folder, where the
                        // merge step below expects it.
                        EnsureNamesStartWithZenvira = true,
                        FilePath = RawDataRootPath + "ZENVIRA+ Pastels & Neons coated.csv",
                        MoveNonNumericNamedColorsToEnd = true,
                        OutputPath = PalettesForRegistrationPath,
                        UseZenviraColumnDefaults = true,
                    },
                new CsvImportSpecification
                    {
                        EnsureNamesStartWithZenvira = true,
                        FilePath = RawDataRootPath + "ZENVIRA+ Pastels & Neons uncoated.csv",
                        MoveNonNumericNamedColorsToEnd = true,
                        OutputPath = PalettesForRegistrationPath,
                        UseZenviraColumnDefaults = true,
                    },
                new CsvImportSpecification
                    {
                        EnsureNamesStartWithZenvira = true,
                        FilePath = RawDataRootPath + "ZENVIRA+ Premium Metallics coated.csv",
                        MoveNonNumericNamedColorsToEnd = true,
                        OutputPath = PalettesForRegistrationPath,
                        UseZenviraColumnDefaults = true,
                    },
            };

            ConvertCsvFilesFromSpecs(csvImportSpecs);
        }

        private void ConvertCsvFilesFromSpecs(IEnumerable<CsvImportSpecification> csvImportSpecs)
        {
            foreach (var csvImportSpec in csvImportSpecs)
            {
                // Each CSV file yields one palette, and its name, not the CSV file name, decides
                // the output file name.
                var palette = _csvPaletteConverter.ReadFromSpectralDataFile(csvImportSpec, PaletteTypes.System);
                
                var cxfFileName = palette.Name + ".cxf";
                if (csvImportSpec.SubstituteSpacesInFileName)
                {
                    cxfFileName = cxfFileName.Replace(' ', '_');
                }

                // With no output folder set, the file goes next to the source CSV; otherwise the
                // name is appended straight to the output path, which must then end in a
                // separator.
                var cxfFilePath = string.IsNullOrEmpty(csvImportSpec.OutputPath)
                                      ? Path.Combine(
                                          new DirectoryInfo(csvImportSpec.FilePath).Parent.FullName, cxfFileName)
                                      : csvImportSpec.OutputPath + cxfFileName;
                // The path may be changed here, so the checked path, not the built one, is the one
                // written.
                cxfFilePath = _filePathChecker.ConvertToValidOutputCxfFilePath(cxfFilePath);
                CopyIdsWriteAndVerify(palette, cxfFilePath);
            }
        }

        /// <summary>
        /// Copies IDs to a palette, writes it to a file and verifies it.
        /// </summary>
        /// <param name="palette">Palette to use.</param>
        /// <param name="cxfFilePath">Path to write to.</param>
        private void CopyIdsWriteAndVerify(Palette palette, string cxfFilePath)
        {
            // Copies the existing IDs from any previous CxF file with the same name.
            CopyOriginalObjectIds(palette, cxfFilePath);
            // The writer returns the path it actually used, which may differ from the one passed
            // in; reading back from that path checks the written file can be parsed again.
            cxfFilePath = _cxf2PaletteConverter.WritePaletteToFile(palette, cxfFilePath);
            _cxf2PaletteConverter.ReadFromFile(cxfFilePath, palette.PaletteType);
        }

        /// <summary>
        /// Copies the object IDs from a palette file to the provided palette.
        /// </summary>
        /// <param name="palette">Palette to update with original Object ID values.</param>
        /// <param name="cxfFilePath">Path to a palette file from which to copy IDs.</param>
        private void CopyOriginalObjectIds(Palette palette, string cxfFilePath)
        {
            // A missing file is expected on the first run for a palette, so the palette keeps its
            // new IDs and no error is logged.
            if (!_fileUtility.FileExists(cxfFilePath))
            {
                if (IsLogDebugEnabled)
                {
                    Log.DebugFormat(
                        "Unable to find CxF file [{0}]. This is OK if this bridge has not been generated yet.",
                        cxfFilePath);
                }
                return;
            }

            // Only the first palette in an existing file supplies IDs; an existing file holding no
            // palettes makes First throw.
            var existingPalette = _cxf2PaletteConverter.ReadFromFile(cxfFilePath, palette.PaletteType).First();

            _objectIdCopier.CopyObjectIds(existingPalette, palette);
        }

        /// <summary>
        /// Reads a few .CxF files and merges in sRGB and sHTML data to them.
        /// </summary>
        private void MergeZenviraSrgbHtmlData()
        {
            var importSpecs = new[]
            {
                new SrgbHtmlImportSpecification
                {
                    SpectralPaletteCxfPath =
                        @"..\..\..\Resources\Palettes For Registration\ZENVIRA+ Pastels & Neons coated.cxf",
                    SrgbPaletteCsvPath =
                        RawDataRootPath + "ZENVIRA+ Pastels & Neons coated.csv",
                    SrgbHeaderColumnName = "sR-255",
                    HtmlHeaderColumnName = "sHTML",
                },
                new SrgbHtmlImportSpecification
                {
                    SpectralPaletteCxfPath =
                        @"..\..\..\Resources\Palettes For Registration\ZENVIRA+ Pastels & Neons uncoated.cxf",
                    SrgbPaletteCsvPath =
                        RawDataRootPath + "ZENVIRA+ Pastels & Neons uncoated.csv",
                    SrgbHeaderColumnName = "sR-255",
                    HtmlHeaderColumnName = "sHTML",
                },
               new SrgbHtmlImportSpecification
                {
                    SpectralPaletteCxfPath =
                        @"..\..\..\Resources\Palettes For Registration\ZENVIRA+ Premium Metallics coated.cxf",
                    SrgbPaletteCsvPath =
                        RawDataRootPath + "ZENVIRA+ Premium Metallics coated.csv",
                    SrgbHeaderColumnName = "sR-255",
                    HtmlHeaderColumnName = "sHTML",
                },
            };

            foreach (var importSpec in importSpecs)
            {
                // Each merge reads and updates a CxF file in place, so the file must already exist
                // from the CSV conversion.
                _paletteMerger.UpdateCxfFileWithSrgbDataFromCsv(importSpec);
            }
        }

        /// <summary>
        /// Converts bridge palette CSV files to CxF files and verifies them.
        /// </summary>
        private void ConvertBridgeCsvFiles()
        {
            foreach (var baseFileName in BridgeFilesToConvert)
            {
                var csvFilePath = RawDataRootPath + baseFileName + ".csv";
                // Bridge CSV files use the CMYK/Lab layout with a sort index cell, unlike the
                // spectral files read above.
                var palette = _csvPaletteConverter.ReadFromCmykLabFile(csvFilePath, useZenviraColumnDefaults: true);

                var cxfFileName = palette.Name + ".cxf";
                var cxfFilePath = BridgePaletteDataRootPath + cxfFileName;
                cxfFilePath = _filePathChecker.ConvertToValidOutputCxfFilePath(cxfFilePath);
                CopyIdsWriteAndVerify(palette, cxfFilePath);
            }
        }

        /// <summary>
        /// This will update the Zenvira files with actual bridge names, not just the standard "Bridge 1-nn" names.
        /// </summary>
        private void UpdateZenviraFilesWithBridgeNames()
        {
            MatchWithBridgeAndUpdate(@"..\..\..\Resources\Palettes For Registration\ZENVIRA+ Solid Coated.cxf",
                                     "ZENVIRA+ Color Bridge Coated");
            MatchWithBridgeAndUpdate(@"..\..\..\Resources\Palettes For Registration\ZENVIRA+ Solid Uncoated.cxf",
                                     "ZENVIRA+ Color Bridge Uncoated");
            // Waits for console input before returning, so this blocks until a line is entered.
            Console.ReadLine();
        }

        /// <summary>
        /// Matches the bridge and updates it for the given single bridge file.
        /// </summary>
        /// <param name="cxfFileName">Name of CxF file.</param>
        /// <param name="bridgeName1">The name of the bridge web resource, e.g. ZENVIRA+ Color Bridge Coated.</param>
        private void MatchWithBridgeAndUpdate(string cxfFileName, string bridgeName1)
        {
            MatchPaletteWithBridge(cxfFileName, bridgeName1);
            _cxf2PaletteConverter.UpdateFileWithBridgePaletteNames(cxfFileName,
                                                                   new[] {bridgeName1});
        }

        /// <summary>
        /// Matches the bridge and updates it for the given bridge file with a double bridge.
        /// </summary>
        /// <param name="cxfFileName">Name of CxF file.</param>
        /// <param name="bridgeName1">The name of the bridge web resource, e.g. ZENVIRA+ Color Bridge Coated.</param>
        /// <param name="bridgeName2">Double bridges have a second bridge name.</param>
        private void MatchWithBridgeAndUpdate(string cxfFileName, string bridgeName1, string bridgeName2)
        {
            // For a double bridge both bridges are matched before the file is updated with both
            // names together.
            MatchPaletteWithBridge(cxfFileName, bridgeName1);
            MatchPaletteWithBridge(cxfFileName, bridgeName2);
            _cxf2PaletteConverter.UpdateFileWithBridgePaletteNames(cxfFileName,
                                                                   new[] {bridgeName1, bridgeName2});
        }

        /// <summary>
        /// Matches a palette to a bridge and updates the looked-up bridges with palette colors.
        /// </summary>
        /// <param name="cxfFileName">Name of CxF file to match.</param>
        /// <param name="bridgePaletteName">Name of Bridge that should be in resources.</param>
        private void MatchPaletteWithBridge(string cxfFileName, string bridgePaletteName)
        {
            var bridgePath = BridgePaletteDataRootPath + bridgePaletteName;
            try
            {
                // Only missing bridge colors are logged and skipped, so one bad bridge does not
                // stop the remaining files; any other exception still propagates.
                _bridgePaletteVerifier.MatchPaletteWithBridge(cxfFileName, bridgePath);
            }
                // Eat exception and log it.
            catch (BridgeColorsMissingException e)
            {
                if (IsLogErrorEnabled)
                {
                    Log.ErrorFormat("Got an error matching CxF file [{0}] to bridge [{1}]:{2}{3}",
                                    cxfFileName, bridgePaletteName, Environment.NewLine, e);
                }
            }
        }
       
        /// <summary>
        /// Rewritten files are typed by folder: anything under the bridge folder is read as a
        /// bridge palette, everything else as a system palette.
        /// </summary>
        private static readonly string[] CxfFilesToRewrite = 
        {
            BridgePaletteDataRootPath + "ZENVIRA(R) color bridge(TM) coated Euro.cxf",
            BridgePaletteDataRootPath + "ZENVIRA(R) color bridge(TM) coated.cxf",
            BridgePaletteDataRootPath + "ZENVIRA(R) color bridge(TM) uncoated.cxf",
            BridgePaletteDataRootPath + "ZENVIRA(R) GoeBridge(TM) coated.cxf",
            
            SystemPaletteDataRootPath + "Color Groups.cxf",
            SystemPaletteDataRootPath + "Munsell Glossy.cxf",
            SystemPaletteDataRootPath + "ZENVIRA(R) f + h cotton TCX.cxf",
            SystemPaletteDataRootPath + "ZENVIRA(R) f + h paper TPX.cxf",
            SystemPaletteDataRootPath + "ZENVIRA(R) Goe(TM) coated.cxf",
            SystemPaletteDataRootPath + "ZENVIRA(R) Goe(TM) uncoated.cxf",

            OemPalettesPath + "Ben Pelsavia Classics.cxf",
            OemPalettesPath + "GalreVo.cxf",

            PalettesForRegistrationPath + "ZENVIRA® solid coated.cxf",
            PalettesForRegistrationPath + "ZENVIRA® solid matte.cxf",
            PalettesForRegistrationPath + "ZENVIRA® solid uncoated.cxf",
        };

        /// <summary>
        /// Just does a final reset of the CXF files through the deserialize/serialize process, in the interest of picking up any Attribute changes.
        /// </summary>
        private void RewriteCxfFiles()
        {
            foreach (var cxfFilePath in CxfFilesToRewrite)
            {
                var paletteType = cxfFilePath.StartsWith(BridgePaletteDataRootPath) 
                    ? PaletteTypes.DefaultBridge
                    : PaletteTypes.System;

                var palettes = _cxf2PaletteConverter.ReadFromFile(cxfFilePath, paletteType);
                // Only the first palette read is written back, so any further palettes in a file
                // would be dropped by the rewrite.
                _cxf2PaletteConverter.WritePaletteToFile(palettes[0], cxfFilePath);
            }
        }

        /// <summary>
        /// This method is used to package the related Palette directories into top level directories that can be given to internal users or Zenvira staff.
        /// </summary>
        private void PackageCxfFilesForDistribution()
        {
            var paletteFolders = new[]
                {
                    BridgePaletteDataRootPath,
                    SystemPaletteDataRootPath,
                    OemPalettesPath,
                    PalettesForRegistrationPath
                };

            // The target folder is deleted and recreated first, so each run leaves only the files
            // copied by that run.
            const string pdbCxfRootPath = @"c:\Temp\PdbCxfFiles\";

            if (_fileUtility.DirectoryExists(pdbCxfRootPath))
            {
                _fileUtility.DeleteDirectory(pdbCxfRootPath);
            }

            _fileUtility.CreateDirectory(pdbCxfRootPath);

            foreach (var paletteFolder in paletteFolders)
            {
                // The folder paths end in a separator, so the parent of each is the palette folder
                // itself and its name becomes the subfolder name, for example "System Palettes".
                var paletteTypeName = Directory.GetParent(paletteFolder).Name;
                var paletteFolderNameAtRoot = Path.Combine(pdbCxfRootPath, paletteTypeName);
                _fileUtility.EnsureDirectoryExists(paletteFolderNameAtRoot);

                // Only files directly in each folder are copied; subfolders are not included.
                var sourceCxfPaths = Directory.GetFiles(paletteFolder);
                foreach (var sourceCxfPath in sourceCxfPaths)
                {
                    var destinationCxfPath = Path.Combine(paletteFolderNameAtRoot, _fileUtility.GetDirOrFileName(sourceCxfPath));
                    _fileUtility.CopyFile(sourceCxfPath, destinationCxfPath);
                }
            }
        }
    }
}
