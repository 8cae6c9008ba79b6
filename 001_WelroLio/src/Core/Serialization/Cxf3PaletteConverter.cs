/*
 * Converts between in-memory palettes and CxF3 documents in both directions through the
 * com.colorexchangeformat.v3 object model. An import loads a document from a file or a string and
 * builds exactly one palette from it. It reads the file information first. It then registers the
 * document's color specifications with the local id tracker, so each color value can find its
 * illuminant by id. Custom resources go to plugin converters last. An export builds the header,
 * then the colors with their values, then the color specifications gathered while converting those
 * values, then custom resources. Conversions in both directions run inside one lock that resets
 * the shared id tracker before and after.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.colorexchangeformat.v3;
using log4net;
using StructureMap;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ImportExport;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Serialization
{
    /// <summary>
    /// This class converts palettes to and from plugin cxf files.
    /// </summary>
    [Config.InjectedSingleton]
    public class Cxf3PaletteConverter : Cxf3BaseConverter, ICxf3PaletteConverter, ICxfPaletteConverter
    {
        // static local fields
        private static readonly ILog Log = LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );
        /// <summary>
        /// Read once when the type is initialised, so a log level changed later at run time does
        /// not change whether the duplicate and empty-value debug messages below are written.
        /// </summary>
        private static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;
        /// <summary>
        /// Target scale for every RGB value read from CxF: an incoming R, G or B is converted from
        /// 0..MaxRange into this 0..255 range. When the file gives no MaxRange the source range is
        /// also 0..255, so both ranges match.
        /// </summary>
        private static readonly CoordinateRange DefaultRgbRange = new CoordinateRange( 0, 255.0 );

        /// <summary>
        /// ObjectDictionary attributes for ColorObjects.Palette. See specs docs:
        /// CxF3_spec_v1.0.pdf - 4.2.1 File Information.
        /// </summary>
        public static class FileInformationAttributes {
            /// <summary>
            /// CxF string. Maps to Palette.Attributes.
            /// </summary>
            public const string Comment = "Comment";
            /// <summary>
            /// CxF string. Maps to Palette.Attributes.
            /// </summary>
            public const string Creator = "Creator";
            /// <summary>
            /// CxF dictionary of name/value pairs. Maps to Palette.Attributes.
            /// </summary>
            public const string Tags = "Tags";
            /// <summary>
            /// Package specific. Used as Palette.ModifiedDate.
            /// </summary>
            public const string LastEdited = "LastEdited";
        }

        /// <summary>
        /// ObjectDictionary attributes for ColorObjects.Color. See specs docs:
        /// CxF3_spec_v1.0.pdf - 4.3.1 Color Object Definition - ColorObject (ColorEntryType)
        /// </summary>
        public static class ColorAttributes {
            /// <summary>
            /// CxF string. Maps to Color.Attributes.
            /// </summary>
            public const string Comment = "Comment";
            /// <summary>
            /// CxF dateTime. Used for ColorObject.CreatedDate.
            /// </summary>
            public const string CreationDate = "CreationDate";
            /// <summary>
            /// WelroLio specific. bool (if specified, treat as true).
            /// </summary>
            public const string WasGuidMissingInSourceData = "WasGuidMissingInSourceData";
            /// <summary>
            /// CxF string. Used for ColorObject.ObjectType. Must be 'Spot', 'SampleSpot', 'Process' or 'Standard'.
            /// </summary>
            public const string ObjectType = "ObjectType";
            /// <summary>
            /// CxF dictionary of named name/value pair dictionaries. Maps to ColorObject.Attributes.
            /// </summary>
            public const string Tags = "Tags";
        }

        /// <summary>
        /// ObjectDictionary attributes for ColorObjects.ColorValue. See specs docs:
        /// CxF3_spec_v1.0.pdf
        /// 4.3.3.1 AdobeRGB1998_ColorValueType
        /// 4.3.3.3 CIELab_ColorValueType
        /// 4.3.3.4 CIELCh_ColorValueType
        /// 4.3.3.7 ReflectanceSpectrumType
        /// 4.3.3.8 sRGB_ColorValueType
        /// </summary>
        public static class ColorValueAttributes {
            /// <summary>
            /// CxF string. Used for .Nme. Applies to ColorValueRgb, ColorValueLab, ColorValueLch, ColorValueSpectral.
            /// </summary>
            public const string Name = "Name";
            /// <summary>
            /// WelroLio specific. double. Used for RGB conversion. Applies to ColorValueRgb.
            /// </summary>
            public const string MaxRange = "MaxRange";
            /// <summary>
            /// CxF dateTime. Applies to ColorValueSpectral.
            /// </summary>
            public const string MeasureDate = "MeasureDate";
            /// <summary>
            /// double. [0.0-1.0] Applies to ColorValueRgb.
            /// </summary>
            public const string Alpha = "Alpha";
            /// <summary>
            /// CxF string. Applies to ColorValueRgb.
            /// </summary>
            public const string ProfileSpecification = "ProfileSpecification";
        }

        #region IPaletteConverter Implementation

        /// <summary>
        /// Warning string for use by caller after a call to ConvertFromCxfDoc.
        /// </summary>
        public string LastImportWarning { get; private set; }
        /// <summary>
        /// Reads the specified data file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="paletteType">The palettetype.</param>
        /// <returns>
        /// A palette with its contents set to those from the file.
        /// </returns>
        public IList<Palette> ReadFromFile(string filePath, PaletteTypes paletteType)
        {
            // The checker's converted path is used both to load the file and to derive the palette
            // name; if the checker leaves C:\Data\Brand.cxf unchanged, the palette is named Brand.
            var inputFilePath = _filePathChecker.ConvertToValidInputCxfFilePath(filePath);
            var defaultPaletteName = _fileUtility.GetFileNameWithoutExtension(inputFilePath);
            using (var cxfDoc = new CxF()) {
                AssertNoLmxError(cxfDoc.loadFile(inputFilePath));
                // The conversion finishes and returns its palettes before the using block disposes
                // the loaded document.
                return ConvertFromCxfDoc(cxfDoc, defaultPaletteName, paletteType);
            }
        }

        /// <summary>
        /// Reads the specified file content.
        /// </summary>
        /// <param name="fileContent">The file content.</param>
        /// <param name="paletteType">The palettetype.</param>
        /// <returns>
        /// A palette with its contents set to those from the file.
        /// </returns>
        public IList<Palette> ReadFromString(string fileContent, PaletteTypes paletteType)
        {
            // String content has no file name, so every palette read this way gets the fixed name
            // DefaultName, unlike ReadFromFile, which uses the file name.
            using (var cxfDoc = new CxF()) {
                AssertNoLmxError(cxfDoc.loadString(fileContent));
                return ConvertFromCxfDoc(cxfDoc, "DefaultName", paletteType);
            }
        }

        /// <summary>
        /// Creates and returns the converter's plugin format doc which represents the given palette.
        /// </summary>
        /// <param name="palette">The palette.</param>
        /// <param name="exportSettings">The export settings.</param>
        /// <returns>A caller owned disposable instance of the created com.colorexchangeformat.v3.CxF object.</returns>
        public CxF WritePaletteToCxfDoc(Palette palette, IPaletteExportSettings exportSettings) => ResetLocalIdsAndDo(() =>
        {
            // The order matters. The header comes first. Colors follow, because converting their
            // values fills the id tracker with the color specifications that AddCxfColorSpecs then
            // writes. Custom resources come last, so their converters receive a document that
            // already holds the header and resources. Because the whole build runs under
            // ResetLocalIdsAndDo, the C-prefixed color ids start afresh for every export.
            var cxfDoc = ConvertPaletteToCxfDoc(palette);
            ConvertPaletteAndColorsToCxf(palette, cxfDoc, exportSettings);
            AddCxfCustomResources(palette, cxfDoc, exportSettings);
            // Checked once more as a whole, after every part has been assigned.
            AssertObjectIsValid(cxfDoc.is_occurs_ok());
            return cxfDoc;
        });

        /// <summary>
        /// Creates and writes the specified file with the data from the specified palette.
        /// </summary>
        /// <param name="palette">The palette.</param>
        /// <param name="filePath">The output file path.</param>
        /// <returns>
        /// The output file path actually used after the file path conversion.
        /// </returns>
        public string WritePaletteToFile(Palette palette, string filePath)
        {
            // Without explicit settings the export uses the factory's retain-all-original-colors
            // settings, which decide which color spaces, bridged colors and custom resources are
            // written.
            var exportSettings = _paletteExportSettingsFactory.CreateRetainAllOriginalColors();
            return WritePaletteToFile(palette, filePath, exportSettings);
        }

        /// <summary>
        /// Creates and writes the specified file with the data from the specified palette.
        /// </summary>
        /// <param name="palette">The palette.</param>
        /// <param name="filePath">The output file path.</param>
        /// <param name="exportSettings">The export settings.</param>
        /// <returns>
        /// The output file path actually used after the file path conversion.
        /// </returns>
        public string WritePaletteToFile(Palette palette, string filePath, IPaletteExportSettings exportSettings)
        {
            // The returned path is the checker's converted one and may differ from the requested
            // path, so callers should use the returned value to find the written file.
            var outputFilePath = _filePathChecker.ConvertToValidOutputCxfFilePath(filePath);
            // The using statement disposes the document right after writeFile, even when the write
            // reports an error.
            using (var cxfDoc = WritePaletteToCxfDoc(palette, exportSettings))
                AssertNoLmxError(cxfDoc.writeFile(outputFilePath));

            return outputFilePath;
        }

        /// <summary>
        /// Writes the palette to an XML string.
        /// </summary>
        /// <param name="palette">The palette.</param>
        /// <param name="convertSettings">The convert settings.</param>
        /// <returns>
        /// The palette CXF3 XML.
        /// </returns>
        public string WritePaletteToString(Palette palette, IPaletteExportSettings convertSettings) {
            // writeString runs before the using block disposes the document, so the XML text is
            // captured while the object model is still alive.
            using (var cxfDoc = WritePaletteToCxfDoc(palette, convertSettings)) {
                return cxfDoc.writeString();
            }
        }
        #endregion

        #region CxfToPalette

        /// <summary>
        /// Converts the given CXF doc to a palette.
        /// </summary>
        /// <param name="cxfDoc">The CXF document.</param>
        /// <param name="defaultPaletteName">Name of the default palette.</param>
        /// <param name="paletteType">The palette type to create.</param>
        /// <returns>
        /// The created palette.
        /// </returns>
        protected IList<Palette> ConvertFromCxfDoc( CxF cxfDoc, string defaultPaletteName, PaletteTypes paletteType ) {
            // Cleared at the start of every import, outside the lock that guards the id tracker.
            ResetLastImportWarning();
            return ResetLocalIdsAndDo(() => {
                var palettes = new List< Palette >();
                // CxF doesn't seem to have the concept of palettes, so guess palette data from the cxf doc
                var palette = (Palette)_paletteFactory.Create( defaultPaletteName, PaletteOrigins.NotSet, paletteType );
                // One palette is created per document, so the returned list always holds a single
                // entry. Custom resources are read last, after the colors are already in the
                // palette their converters receive.
                palettes.Add( palette );
                ConvertCxfDocAttributes(cxfDoc, palette);
                ConvertCxfColors(cxfDoc, palette);
                ConvertCxfCustomResources( cxfDoc, palette );
                return palettes;
            });
        }

        /// <summary>
        /// Guards the shared local id tracker. The class is registered as an injected singleton, so
        /// concurrent imports and exports on the same instance wait for each other here.
        /// </summary>
        private readonly object _lockObject = new object();
        private T ResetLocalIdsAndDo<T>(Func<T> block) {
            lock (_lockObject) {
                // Reset before the block so ids from an earlier conversion are not looked up or
                // reused in this one. Reset again afterwards so the next call does not start with
                // this document's ids.
                _localIdTracker.Reset();
                var result = block();
                _localIdTracker.Reset();
                return result;
            }
        }

        /// <summary>
        /// Resets the last import warning.
        /// </summary>
        protected void ResetLastImportWarning() => LastImportWarning = null;

        /// <summary>
        /// Converts the CXF doc attributes.
        /// </summary>
        /// <param name="cxfDoc">The CXF document.</param>
        /// <param name="palette">The palette to set.</param>
        private void ConvertCxfDocAttributes( CxF cxfDoc, Palette palette ) {
            // A document without FileInformation leaves the palette's dates, description and
            // attributes as the factory created them.
            if (!cxfDoc.isset_FileInformation())
                return;

            var fileInformation = cxfDoc.FileInformation;
            // Creation dates are shifted to UTC through ConvertCxfDateTime, while the LastEdited
            // tag below is parsed by the culture converter without that shift.
            if (fileInformation.isset_CreationDate())
                palette.CreatedDate = ConvertCxfDateTime(fileInformation.CreationDate, true);
            if (fileInformation.isset_Description())
                palette.Description = fileInformation.Description;

            // AddIf receives the isset check as a delegate, so Creator and Comment become palette
            // attributes only when the file has them.
            palette.Attributes.AddIf(fileInformation.isset_Creator, FileInformationAttributes.Creator, fileInformation.Creator);
            palette.Attributes.AddIf(fileInformation.isset_Comment, FileInformationAttributes.Comment, fileInformation.Comment);
            // Tags gets every file tag except LastEdited, which becomes ModifiedDate instead. For
            // example, tags LastEdited and Project=Spring give a ModifiedDate and a Tags
            // dictionary holding only Project. A file whose only tag is LastEdited still gets an
            // empty Tags entry.
            if (fileInformation.size_Tag() > 0u) {
                AttributeDictionary tags = new AttributeDictionary();
                for (uint i = 0; i < fileInformation.size_Tag(); i++) {
                    var tag = fileInformation.get_Tag(i);
                    if (tag.Name == FileInformationAttributes.LastEdited)
                        palette.ModifiedDate = _cultureConverter.ToDateTime(tag.Value);
                    else
                        tags.Add(tag.Name, tag.Value);
                }
                palette.Attributes.Add(FileInformationAttributes.Tags, tags);
            }
        }
        /// <summary>
        /// Parses the CxF date through its string form with the culture converter. With createAsUtc
        /// set, DateTime.ToUniversalTime shifts the parsed value by the machine's local offset
        /// unless its Kind is already Utc. Every caller in this class passes true.
        /// </summary>
        private DateTime ConvertCxfDateTime(c_datetime cxfDateTime, bool createAsUtc) {
            var localTime = _cultureConverter.ToDateTime(cxfDateTime.as_string);
            return createAsUtc ? localTime.ToUniversalTime() : localTime;
        }

        /// <summary>
        /// Converts the CXF colors.
        /// </summary>
        /// <param name="cxfDoc">The CXF document.</param>
        /// <param name="palette">The palette.</param>
        private void ConvertCxfColors(CxF cxfDoc, Palette palette) {
            // Without Resources or an ObjectCollection, the palette stays without colors and no
            // illuminants are registered.
            if (!cxfDoc.isset_Resources())
                return;

            var resources = cxfDoc.Resources;
            if (!resources.isset_ObjectCollection())
                return;

            // Illuminants are registered with the id tracker before any color is read, because
            // each color value looks up its illuminant by its ColorSpecification id. They are also
            // added to the illuminant state tracker.
            var illuminantLookup = _colorSpecConverter.ConvertToIlluminantDictionary(resources);
            _localIdTracker.AssociateObjectsWithIds(illuminantLookup);
            _illuminantStateTracker.AddIlluminantRange(illuminantLookup.Values);
            var cxfColors = resources.ObjectCollection;
            ConvertCxfColorsToColors(cxfColors, palette);
        }
        private void ConvertCxfColorsToColors(ObjectCollection cxfColors, Palette palette) {
            // Colors are added in document order, so palette order follows the ObjectCollection.
            for (uint i = 0; i < cxfColors.size_Object(); i++) {
                var cxfColor = cxfColors.get_Object(i);
                // The color is created and registered under its CxF Id before its values are
                // converted.
                var color = CreateColorFromCxfColor(cxfColor);
                ConvertCxfColorValues(cxfColor, color);
                ConvertCxfDeviceColorValues(cxfColor, color);
                palette.Colors.Add(color);
            }
        }
        private Color CreateColorFromCxfColor(com.colorexchangeformat.v3.Object cxfColor) {
            var color = new Color() { Name = cxfColor.Name };
            _localIdTracker.AssociateObjectWithId(cxfColor.Id, color);
            // A missing GUID is recorded as an attribute rather than filled in.
            // ConvertColorToCxfColor reads that attribute to leave GUID out again on export, so
            // such colors round-trip without a GUID.
            if (cxfColor.isset_GUID()) {
                color.ObjectId = cxfColor.GUID;
            } else {
                color.Attributes.Add(ColorAttributes.WasGuidMissingInSourceData, true);
            }
            // ObjectType is stored exactly as the file gives it and written back unchanged.
            // Standard is used on export only when this attribute is absent.
            color.Attributes.Add(ColorAttributes.ObjectType, cxfColor.ObjectType);
            // CreationDate is read only when set, like the other optional fields.
            if (cxfColor.isset_CreationDate())
                color.Attributes.Add(ColorAttributes.CreationDate, ConvertCxfDateTime(cxfColor.CreationDate, true));
            if (cxfColor.isset_Comment())
                color.Attributes.Add(ColorAttributes.Comment, cxfColor.Comment);
            // Tag collections become a two-level dictionary: a collection named Print holding
            // Ink=Cyan ends up as Tags["Print"]["Ink"] = "Cyan". ConvertColorToCxfColor walks the
            // same shape back into tag collections on export.
            if (cxfColor.size_TagCollection() > 0u) {
                var tags = new AttributeDictionary();
                for (uint tagCollectionIndex = 0; tagCollectionIndex < cxfColor.size_TagCollection(); tagCollectionIndex++) {
                    var tagSubDict = new AttributeDictionary();
                    var tagCollection = cxfColor.get_TagCollection(tagCollectionIndex);
                    for (uint tagIndex = 0; tagIndex < tagCollection.size_Tag(); tagIndex++) {
                        var tag = tagCollection.get_Tag(tagIndex);
                        tagSubDict.Add(tag.Name, tag.Value);
                    }
                    tags.Add(tagCollection.Name, tagSubDict);
                }
                color.Attributes.Add(ColorAttributes.Tags, tags);
            }
            return color;
        }

        /// <summary>
        /// Converts the CXF color values.
        /// </summary>
        /// <param name="cxfColor">Color to convert from.</param>
        /// <param name="color">Color to convert to.</param>
        private void ConvertCxfColorValues( com.colorexchangeformat.v3.Object cxfColor, Color color ) {
            // A color with no ColorValues element stays without values.
            if (!cxfColor.isset_ColorValues())
                return;

            var cxfColorValues = cxfColor.ColorValues;
            var colorValues = color.ColorValues;
            // Inner entries are converted in document order. When a space repeats, AddColorValue
            // treats the earlier entry as the existing value.
            for ( uint i = 0; i < cxfColorValues.size_inner_ColorValues(); i++ ) {
                var cxfColorInnerValues = cxfColorValues.get_inner_ColorValues( i );
                ConvertCxfColorValue( cxfColorInnerValues, colorValues );
            }
        }

        /// <summary>
        /// Only AdobeRGB, CIELab, sRGB, reflectance spectrum and CIELCh produce a value here. Every
        /// other kind leaves colorValue null. That null still passes through the custom converters,
        /// and AddColorValue drops it if it is still null afterwards.
        /// </summary>
        private void ConvertCxfColorValue( inner_ColorValues cxfColorValue, IColorValueDictionary colorValues ) {
            ColorValue colorValue = null;
            switch (cxfColorValue.getchosen()) {
                case inner_ColorValues.elmx_chosen.E_COLOR_ADOBE_RGB:
                    colorValue = ConvertCxfAdobeRrbColorValue(cxfColorValue.ColorAdobeRGB);
                    break;
                case inner_ColorValues.elmx_chosen.E_COLOR_CIE_LAB:
                    colorValue = ConvertCxfLabColorValue(cxfColorValue.ColorCIELab);
                    break;
                case inner_ColorValues.elmx_chosen.E_COLOR_SRGB:
                    colorValue = ConvertCxfSrgbColorValue(cxfColorValue.ColorSRGB);
                    break;
                case inner_ColorValues.elmx_chosen.E_REFLECTANCE_SPECTRUM:
                    colorValue = ConvertCxfSpectralColorValue(cxfColorValue.ReflectanceSpectrum);
                    break;
                case inner_ColorValues.elmx_chosen.E_COLOR_CIE_LCH:
                    colorValue = ConvertCxfLchColorValue(cxfColorValue.ColorCIELCh);
                    break;
                case inner_ColorValues.elmx_chosen.E_COLOR_DIGITAL_COUNT:
                    break;
                case inner_ColorValues.elmx_chosen.E_COLOR_ESTIMATE:
                    break;
                case inner_ColorValues.elmx_chosen.E_COLOR_FLUORESCENCE:
                    break;
                case inner_ColorValues.elmx_chosen.E_COLOR_ICC:
                    break;
                case inner_ColorValues.elmx_chosen.E_COLOR_SIMPLE_RGB:
                    break;
                case inner_ColorValues.elmx_chosen.E_COLOR_XYZ:
                    break;
                case inner_ColorValues.elmx_chosen.E_DERIVED_SPECTRUM:
                    break;
                case inner_ColorValues.elmx_chosen.E_TRANSMITTANCE_SPECTRUM:
                    break;
            }

            // custom colors
            foreach (var resourceConverter in _customResourceConverters) {
                // Each custom converter receives the value by ref for every entry, including
                // supported ones. A converter may therefore replace or adjust a value built above,
                // or supply one where the switch left null.
                resourceConverter.ConvertReadColorValue(ref colorValue);
            }

            AddColorValue(colorValues, colorValue);
        }
        /// <summary>
        /// Reads the file's MaxRange, defaulting to 255, and converts R, G and B from 0..MaxRange
        /// to DefaultRgbRange with the coordinate range utility. The MaxRange used is always stored
        /// on the value. This lets AddColorValue prefer the higher-range copy when a file holds the
        /// same space twice: a value read with MaxRange 1.0 gives way to one read with 255.
        /// </summary>
        private ColorValue ConvertCxfAdobeRrbColorValue(ColorAdobeRGB cxfColorValue) {
            var cxfMaxRange = 255d;
            if (cxfColorValue.isset_MaxRange())
                cxfMaxRange = cxfColorValue.MaxRange;
            var cxfRange = new CoordinateRange(0, cxfMaxRange);
            var convertedR = _coordinateRangeUtility.ConvertValueToRange(cxfRange, DefaultRgbRange, cxfColorValue.R);
            var convertedG = _coordinateRangeUtility.ConvertValueToRange(cxfRange, DefaultRgbRange, cxfColorValue.G);
            var convertedB = _coordinateRangeUtility.ConvertValueToRange(cxfRange, DefaultRgbRange, cxfColorValue.B);
            // Resolves the illuminant from the ColorSpecification id registered in
            // ConvertCxfColors.
            var illuminant = _localIdTracker.GetObject<IlluminantColor>(cxfColorValue.ColorSpecification);
            var colorValue = (ColorValueRgb)_colorValueFactory.CreateRgb(ColorSpaces.AdobeRgb, ColorValueGenerated.No, illuminant, convertedR, convertedG, convertedB);
            colorValue.Attributes.AddIf(cxfColorValue.isset_Name, ColorValueAttributes.Name, cxfColorValue.Name);
            colorValue.Attributes.AddIf(cxfColorValue.isset_Alpha, ColorValueAttributes.Alpha, cxfColorValue.Alpha);
            colorValue.Attributes.AddIf(cxfColorValue.isset_ProfileSpecification, ColorValueAttributes.ProfileSpecification, cxfColorValue.ProfileSpecification);
            colorValue.Attributes.Add(ColorValueAttributes.MaxRange, cxfMaxRange);
            return colorValue;
        }
        /// <summary>
        /// Lab values keep L, A and B as given and get no MaxRange attribute. AddColorValue
        /// therefore keeps the first of two Lab values with the same key, unless a custom converter
        /// adds a range.
        /// </summary>
        private ColorValueLab ConvertCxfLabColorValue(ColorCIELab cxfColorValue) {
            var illuminant = _localIdTracker.GetObject<IlluminantColor>(cxfColorValue.ColorSpecification);
            var colorValue = (ColorValueLab)_colorValueFactory.CreateLab(ColorValueGenerated.No, illuminant, cxfColorValue.L, cxfColorValue.A, cxfColorValue.B);
            colorValue.Attributes.AddIf(cxfColorValue.isset_Name, ColorValueAttributes.Name, cxfColorValue.Name);
            return colorValue;
        }
        /// <summary>
        /// Like Lab, LCh keeps L, C and H as given and looks up its illuminant by
        /// ColorSpecification id.
        /// </summary>
        private ColorValueLch ConvertCxfLchColorValue(ColorCIELCh cxfColorValue) {
            var illuminant = _localIdTracker.GetObject<IlluminantColor>(cxfColorValue.ColorSpecification);
            var colorValue = (ColorValueLch)_colorValueFactory.CreateLch(ColorValueGenerated.No, illuminant, cxfColorValue.L, cxfColorValue.C, cxfColorValue.H);
            colorValue.Attributes.AddIf(cxfColorValue.isset_Name, ColorValueAttributes.Name, cxfColorValue.Name);
            return colorValue;
        }
        /// <summary>
        /// Uses the same range handling as AdobeRGB, but Alpha and ProfileSpecification are not
        /// read for sRGB.
        /// </summary>
        private ColorValueRgb ConvertCxfSrgbColorValue(ColorSRGB cxfColorValue) {
            var cxfMaxRange = 255d;
            if (cxfColorValue.isset_MaxRange())
                cxfMaxRange = cxfColorValue.MaxRange;
            var cxfRange = new CoordinateRange(0, cxfMaxRange);
            var convertedR = _coordinateRangeUtility.ConvertValueToRange(cxfRange, DefaultRgbRange, cxfColorValue.R);
            var convertedG = _coordinateRangeUtility.ConvertValueToRange(cxfRange, DefaultRgbRange, cxfColorValue.G);
            var convertedB = _coordinateRangeUtility.ConvertValueToRange(cxfRange, DefaultRgbRange, cxfColorValue.B);
            var illuminant = _localIdTracker.GetObject<IlluminantColor>(cxfColorValue.ColorSpecification);
            var colorValue = (ColorValueRgb)_colorValueFactory.CreateSrgb(ColorValueGenerated.No, illuminant, convertedR, convertedG, convertedB);
            colorValue.Attributes.AddIf(cxfColorValue.isset_Name, ColorValueAttributes.Name, cxfColorValue.Name);
            colorValue.Attributes.Add(ColorValueAttributes.MaxRange, cxfMaxRange);
            return colorValue;
        }
        /// <summary>
        /// Without StartWL the spectrum is taken to begin at 380. The file's ColorSpecification is
        /// not looked up here: every spectral value gets
        /// ColorSpecListModel.DefaultSpectralColorSpec, and its reflectances keep their document
        /// order.
        /// </summary>
        private ColorValue ConvertCxfSpectralColorValue( ReflectanceSpectrum cxfColorValue ) {
            var startWavelength = 380;
            if (cxfColorValue.isset_StartWL())
                startWavelength = cxfColorValue.StartWL;
            var reflectances = new List<double>();
            for (uint i = 0; i < cxfColorValue.size_ReflectanceSpectrum(); i++)
                reflectances.Add(cxfColorValue.get_ReflectanceSpectrum(i));
            var colorValue = (ColorValueSpectral)_colorValueFactory.CreateSpectral(ColorValueGenerated.No, ColorSpecListModel.DefaultSpectralColorSpec, reflectances.ToArray(), startWavelength);
            colorValue.Attributes.AddIf(cxfColorValue.isset_Name, ColorValueAttributes.Name, cxfColorValue.Name);
            if (cxfColorValue.isset_MeasureDate())
                colorValue.Attributes.Add(ColorValueAttributes.MeasureDate, ConvertCxfDateTime(cxfColorValue.MeasureDate, true));
            return colorValue;
        }

        /// <summary>
        /// Keeps one value per DefaultKey. When a key repeats, both values need a MaxRange to be
        /// compared, and otherwise the existing value stays. With both ranges present, the new
        /// value replaces the old only when its range is strictly greater: existing 100 and new 255
        /// replaces, while 255 and 255 keeps the first.
        /// </summary>
        private static void AddColorValue(IColorValueDictionary colorValues, ColorValue colorValue) {
            // Skip colors Can have cases where the same colorspace is specified more than once in source cxf data
            if (colorValue != null) {
                var key = colorValue.DefaultKey;
                if (colorValues.TryGetValue(key, out var existingColorValue)) {
                    // If range exists for both
                    if (!existingColorValue.Attributes.TryGetValue(ColorValueAttributes.MaxRange, out double existingRange)) {
                        if (IsLogDebugEnabled)
                            Log.DebugFormat("Duplicate color values were detected, but cannot be compared because existing color value [{0}] does not have a max range specified. Ignoring color value [{1}]", existingColorValue, colorValue);
                        return;
                    }
                    if (!colorValue.Attributes.TryGetValue(ColorValueAttributes.MaxRange, out double currentRange)) {
                        if (IsLogDebugEnabled)
                            Log.DebugFormat("Duplicate color values were detected, but cannot be compared because new color value [{0}] does not have a max range specified. Leaving previous color value [{1}]", colorValue, existingColorValue);
                        return;
                    }
                    // and new range is greater, remove  previous value and allow replacement to get added below
                    //     e.g. prioritize Lab255 over Lab100 of same colorspace
                    if (existingRange < currentRange) {
                        // The existing value is removed first so the Add below does not meet the
                        // same key.
                        colorValues.Remove(key);
                    } else {
                        return;
                    }
                }
                colorValues.Add(colorValue);
            }
        }

        private static void ConvertCxfDeviceColorValues( com.colorexchangeformat.v3.Object cxfColor, Color color ) {
            if (!cxfColor.isset_DeviceColorValues())
                return;
        }

        /// <summary>
        /// Converts the CXF custom resources.
        /// </summary>
        /// <param name="cxfDoc">The CXF document.</param>
        /// <param name="palette">The palette.</param>
        private void ConvertCxfCustomResources( CxF cxfDoc, Palette palette ) {
            // Each custom resource is read back as XML text and given to the first converter whose
            // SupportedNamespace occurs anywhere in that text. Later converters are not tried once
            // one matches, and a resource that no converter matches is ignored.
            if (!cxfDoc.isset_CustomResources())
                return;

            var cxfCustomResources = cxfDoc.CustomResources;
            for (uint i = 0; i < cxfCustomResources.size_inner_CustomResources(); i++) {
                var cxfCustomXml = cxfDoc.get_CustomResource(i, string.Empty, string.Empty);
                foreach (var resourceConverter in _customResourceConverters) {
                    if (cxfCustomXml.Contains(resourceConverter.SupportedNamespace)) {
                        resourceConverter.ConvertFromCustomXmlForRead(cxfCustomXml, palette);
                        break; // found it
                    }
                }
            }
        }
        #endregion

        #region PaletteToCxf

        /// <summary>
        /// Converts to CxF doc.
        /// </summary>
        /// <param name="palette">The palette.</param>
        /// <returns>The created c CXF object.</returns>
        private CxF ConvertPaletteToCxfDoc( Palette palette ) {
            // Builds only the header. Resources and CustomResources are added by the later steps
            // of WritePaletteToCxfDoc.
            var cxfDoc = new CxF();
            // Write CxF header
            var fileInformation = new FileInformation();
            // A Creator attribute kept from an import is written back; otherwise the application
            // title is used.
            if (palette.Attributes.ContainsKey(FileInformationAttributes.Creator))
                AssertNoLmxError(fileInformation.set_Creator(palette.Attributes.GetString(FileInformationAttributes.Creator)));
            else
                AssertNoLmxError(fileInformation.set_Creator(_appLevelModel.Title));
            // DateTime.MinValue is the unset default. A palette never given a creation date cannot
            // be exported, and the export throws here, in its first step.
            var empty = DateTime.MinValue;
            if (empty.Equals(palette.CreatedDate))
                throw new System.ApplicationException("Palette should have a creation date specified.");
            
            AssertNoLmxError(fileInformation.set_CreationDate(ConvertDotNetDate(palette.CreatedDate)));
            // Description is optional and is left out when null or empty.
            if (!string.IsNullOrEmpty(palette.Description))
                AssertNoLmxError(fileInformation.set_Description(palette.Description));

            AssertObjectIsValid(fileInformation.is_occurs_ok());
            cxfDoc.assign_FileInformation(fileInformation);
            return cxfDoc;
        }

        /// <summary>
        /// Converts the palette and colors to CxF.
        /// </summary>
        /// <param name="palette">The palette.</param>
        /// <param name="cxfDoc">The CXF document.</param>
        /// <param name="convertSettings">The convert settings.</param>
        private void ConvertPaletteAndColorsToCxf( Palette palette, CxF cxfDoc, IPaletteExportSettings convertSettings ) {
            // Resources is always assigned, even for a palette with no colors, while the
            // ObjectCollection and color specifications appear only when there is at least one
            // color. Cast<Color> requires every palette entry to be a Color and throws
            // InvalidCastException otherwise.
            var resources = new Resources();
            var colors = palette.Colors.Cast<Color>().ToList();
            if (colors.Count > 0) {
                var cxfColors = new ObjectCollection();
                ConvertColorsToCxfColors(colors, cxfColors, convertSettings, palette);
                // This must follow ConvertColorsToCxfColors, because the specifications written
                // here are the ones gathered in the id tracker while the color values were
                // converted.
                AddCxfColorSpecs(resources);
                AssertObjectIsValid(cxfColors.is_occurs_ok());
                resources.assign_ObjectCollection(cxfColors);
            }
            AssertObjectIsValid(resources.is_occurs_ok());
            cxfDoc.assign_Resources(resources);
        }

        private void ConvertColorsToCxfColors(IEnumerable<Color> colors, ObjectCollection cxfColors, IPaletteExportSettings convertSettings, Palette palette) {
            // With bridged export, each color is swapped for its BridgedColor and colors without
            // one are skipped. A bridged color shared by several originals is written once,
            // because colorsOutputted is checked first.
            var isBridgedExport = convertSettings.ColorExportType == ColorExportTypes.Bridged;
            var defaultColorCreatedDate = palette.CreatedDate; // Used if created date attribute is not specified on Color
            var colorsOutputted = new List<Color>();
            foreach (var originalColor in colors) {
                var color = isBridgedExport ? originalColor.BridgedColor : originalColor;
                if (color != null && !colorsOutputted.Contains(color)) {
                    colorsOutputted.Add(color);
                    // The object is appended before it is filled, so back_Object returns the new
                    // element. Its Id is set inside ConvertColorToCxfColor and then tied to the
                    // color and to its index, size_Object() - 1; the first color written has index
                    // 0.
                    AssertNoLmxError(cxfColors.append_Object());
                    var cxfColor = cxfColors.back_Object();
                    ConvertColorToCxfColor(color, cxfColor, defaultColorCreatedDate);
                    var localId = cxfColor.Id;
                    _localIdTracker.AssociateObjectWithId(localId, color);
                    _localIdTracker.AssociateIdWithIndex(localId, cxfColors.size_Object() - 1);
                    var cxfColorValues = new ColorValues();
                    // With all retained spaces exported, retained values are written first, then
                    // illuminant-specific spaces, then plain requested spaces, each skipping
                    // spaces already in colorSpacesOutputted. Only the retained step fills that
                    // list, so a space written by the illuminant step can appear again from
                    // ColorSpacesToExport. In the other branch only the requested spaces are
                    // written, computed from AutoColorValues.
                    if (convertSettings.AreAllRetainedColorSpacesExported) {
                        var colorSpacesOutputted = ConvertRetainedColorValues(color, cxfColorValues, convertSettings);
                        ConvertAdditionalColorValuesWithIlluminant(color, cxfColorValues, convertSettings.ColorSpacesWithIlluminantToExport, colorSpacesOutputted);
                        ConvertAdditionalColorValues(color, cxfColorValues, convertSettings.ColorSpacesToExport, colorSpacesOutputted);
                    }
                    else {
                        ConvertAdditionalColorValues(color, cxfColorValues, convertSettings.ColorSpacesToExport);
                    }
                    AssertObjectIsValid(cxfColorValues.is_occurs_ok());
                    cxfColor.assign_ColorValues(cxfColorValues);
                    AssertObjectIsValid(cxfColor.is_occurs_ok());
                }
            }
        }
        /// <summary>
        /// Each exported color gets a fresh id from the tracker with prefix C, independent of the
        /// Id it had when imported, because the tracker was reset at the start of the export.
        /// </summary>
        private void ConvertColorToCxfColor(Color color, com.colorexchangeformat.v3.Object cxfColor, DateTime defaultColorCreatedDate) {
            AssertNoLmxError(cxfColor.set_Name(color.Name));
            AssertNoLmxError(cxfColor.set_Id(_localIdTracker.GenerateNextId(CxfColorLocalIdPrefix)));
            if (!color.Attributes.GetValueOrDefault(ColorAttributes.WasGuidMissingInSourceData, false))
                AssertNoLmxError(cxfColor.set_GUID(color.ObjectId));
            AssertNoLmxError(cxfColor.set_ObjectType(color.Attributes.GetValueOrDefault(ColorAttributes.ObjectType, DefaultCxfColorObjectType)));
            // A color without a CreationDate attribute takes the palette's creation date, which
            // ConvertPaletteToCxfDoc has already required to be set.
            AssertNoLmxError(cxfColor.set_CreationDate(ConvertDotNetDate(color.Attributes.GetValueOrDefault(ColorAttributes.CreationDate, defaultColorCreatedDate))));
            if (color.Attributes.ContainsKey(ColorAttributes.Comment))
                AssertNoLmxError(cxfColor.set_Comment(color.Attributes.GetString(ColorAttributes.Comment)));
            // EnumerateAs is asked for dictionaries at the outer level and for strings inside
            // them, mirroring the shape CreateColorFromCxfColor builds from tag collections.
            if (color.Attributes.TryGetValue(ColorAttributes.Tags, out IAttributeDictionary tagCollections)) {
                // Each dictionary inside the Tags entry becomes a tag collection.
                foreach (var tagCollectionKvp in tagCollections.EnumerateAs<IAttributeDictionary>()) {
                    AssertNoLmxError(cxfColor.append_TagCollection());
                    var tagCollection = cxfColor.back_TagCollection();
                    AssertNoLmxError(tagCollection.set_Name(tagCollectionKvp.Key));
                    foreach (var tagKvp in tagCollectionKvp.Value.EnumerateAs<string>()) {
                        AssertNoLmxError(tagCollection.append_Tag());
                        var tag = tagCollection.back_Tag();
                        AssertNoLmxError(tag.set_Name(tagKvp.Key));
                        AssertNoLmxError(tag.set_Value(tagKvp.Value));
                        AssertObjectIsValid(tag.is_occurs_ok());
                    }
                    AssertObjectIsValid(tagCollection.is_occurs_ok());
                }
            }
        }
        /// <summary>
        /// Writes each retained value in its own space, minus any in ColorSpacesToSkip, and returns
        /// the spaces written. For example, retained Lab and sRgb values return [Lab, sRgb], which
        /// then blocks computed Lab and sRgb output. A retained value in any other space throws
        /// ArgumentException after an empty inner entry has been appended.
        /// </summary>
        private List<ColorSpaces> ConvertRetainedColorValues( Color color, ColorValues cxfColorValues, IPaletteExportSettings convertSettings ) {
            var colorSpacesProcessed = new List<ColorSpaces>();
            foreach ( var colorValueBase in color.ColorValues.Values ) {
                var colorValue = colorValueBase;
                // Only values flagged IsRetained are written here; computed values are left to the
                // additional-space steps.
                if (!colorValue.IsRetained)
                    continue;
                var colorSpace = colorValue.ColorSpace;
                // skip colorspace if it has been excluded from export
                if (convertSettings.HasColorSpacesToSkip) {
                    var shouldSkip = convertSettings.ColorSpacesToSkip.Contains(colorSpace);
                    if (shouldSkip)
                        continue;
                }
                colorSpacesProcessed.Add(colorSpace);
                AssertNoLmxError(cxfColorValues.append_inner_ColorValues());
                var cxfInnerColorValues = cxfColorValues.back_inner_ColorValues();

                switch (colorSpace) {
                    case ColorSpaces.AdobeRgb:
                        ConvertColorValueAdobeRgb((ColorValueRgb)colorValue, cxfInnerColorValues);
                        break;
                    case ColorSpaces.Lab:
                        ConvertColorValueLab((ColorValueLab)colorValue, cxfInnerColorValues);
                        break;
                    case ColorSpaces.Lch:
                        ConvertColorValueLch((ColorValueLch)colorValue, cxfInnerColorValues);
                        break;
                    case ColorSpaces.Spectral:
                        ConvertColorValueSpectral((ColorValueSpectral)colorValue, cxfInnerColorValues);
                        break;
                    case ColorSpaces.sRgb:
                        ConvertColorValueSrgb((ColorValueRgb)colorValue, cxfInnerColorValues);
                        break;
                    default:
                        throw new ArgumentException("Unsupported colorspace");
                    }
                AssertObjectIsValid(cxfInnerColorValues.is_occurs_ok());
            }
            return colorSpacesProcessed;
        }

        /// <summary>
        /// Writes each requested space from the color's computed values: Lab, LCh and spectral use
        /// the Best variant and sRgb uses Srgb. AdobeRgb and any other space throw
        /// ArgumentException. A color with no stored values writes nothing.
        /// </summary>
        private void ConvertAdditionalColorValues(Color color, ColorValues cxfColorValues, IEnumerable<ColorSpaces> colorSpacesToExport, ICollection<ColorSpaces> colorSpacesOutputted = null) {
            // Don't op out if no colorspaces specified. Will get only retained colorspaces, but no 'automagic' colorspaces
            if (colorSpacesToExport == null) {
                return;
            }
            // Skip no values
            if (color.ColorValues.Count == 0) {
                if (IsLogDebugEnabled) Log.DebugFormat("Skipping output of color values for [{0}] because it has none.", color);
                return;
            }

            // A requested space is skipped when colorSpacesOutputted already holds it. With a null
            // list, as in the branch that does not export retained spaces, every requested space
            // is written.
            foreach (var spaceToExport in colorSpacesToExport) {
                // skip if colorspace is already in use by one of the original color values
                if (colorSpacesOutputted != null)
                    if (colorSpacesOutputted.Contains(spaceToExport))
                        continue;

                AssertNoLmxError(cxfColorValues.append_inner_ColorValues());
                var cxfInnerColorValues = cxfColorValues.back_inner_ColorValues();

                switch (spaceToExport) {
                    case ColorSpaces.Lab:
                        ConvertColorValueLab(color.AutoColorValues.BestLab, cxfInnerColorValues);
                        break;
                    case ColorSpaces.Lch:
                        ConvertColorValueLch(color.AutoColorValues.BestLch, cxfInnerColorValues);
                        break;
                    case ColorSpaces.Spectral:
                        ConvertColorValueSpectral(color.AutoColorValues.BestSpectral, cxfInnerColorValues);
                        break;
                    case ColorSpaces.sRgb:
                        ConvertColorValueSrgb(color.AutoColorValues.Srgb, cxfInnerColorValues);
                        break;
                    default:
                        throw new ArgumentException("Unsupported additional colorspace");
                }
                AssertObjectIsValid(cxfInnerColorValues.is_occurs_ok());
            }
        }
        /// <summary>
        /// Follows the same flow as ConvertAdditionalColorValues, but each request pairs a space
        /// with an illuminant. Only Lab is supported, computed by GetLabForIlluminant for that
        /// illuminant, so Lab requested under two different illuminants yields two Lab entries.
        /// </summary>
        private void ConvertAdditionalColorValuesWithIlluminant(Color color, ColorValues cxfColorValues, IEnumerable<ColorSpaceIlluminantPair> colorSpacesWithIlluminantToExport, ICollection<ColorSpaces> colorSpacesOutputted = null) {
            // Don't op out if no colorspaces specified. Will get only retained colorspaces, but no 'automagic' colorspaces
            if (colorSpacesWithIlluminantToExport == null)
                return;
            // Skip no values
            if (color.ColorValues.Count == 0) {
                if (IsLogDebugEnabled) Log.DebugFormat("Skipping output of color values for [{0}] because it has none.", color);
                return;
            }

            foreach (var space in colorSpacesWithIlluminantToExport) {
                var spaceToExport = space.ColorSpace;
                // skip if colorspace is already in use by one of the original color values
                if (colorSpacesOutputted != null)
                    if (colorSpacesOutputted.Contains(spaceToExport))
                        continue;

                AssertNoLmxError(cxfColorValues.append_inner_ColorValues());
                var cxfInnerColorValues = cxfColorValues.back_inner_ColorValues();

                switch (spaceToExport) {
                    case ColorSpaces.Lab:
                        var lab = color.AutoColorValues.GetLabForIlluminant(space.Illuminant);
                        ConvertColorValueLab(lab, cxfInnerColorValues);
                        break;
                    default:
                        throw new ArgumentException("Unsupported additional colorspace with illuminant");
                }
                AssertObjectIsValid(cxfInnerColorValues.is_occurs_ok());
            }
        }

        /// <summary>
        /// R, G and B are cast to short, which drops any fraction: 127.9 is written as 127. No
        /// MaxRange is written, so reading the file back uses the default 255, matching the 0..255
        /// scale values are held in after import.
        /// </summary>
        private void ConvertColorValueAdobeRgb( ColorValueRgb colorValue, inner_ColorValues cxfColorInnerValues ) {
            var cxfColorValueData = new ColorAdobeRGB();
            var cxfColorValueSpecId = GetCxfColorValueSpecId(colorValue.IlluminantColor);
            AssertNoLmxError(cxfColorValueData.set_ColorSpecification(cxfColorValueSpecId));
            AssertNoLmxError(cxfColorValueData.set_R((short)colorValue.R));
            AssertNoLmxError(cxfColorValueData.set_G((short)colorValue.G));
            AssertNoLmxError(cxfColorValueData.set_B((short)colorValue.B));
            TryAndSet(colorValue.Attributes, ColorValueAttributes.Name, cxfColorValueData.set_Name);
            // Name, Alpha and ProfileSpecification are copied back from the attributes that
            // ConvertCxfAdobeRrbColorValue stored on import.
            TryAndSet<double>(colorValue.Attributes, ColorValueAttributes.Alpha, cxfColorValueData.set_Alpha);
            TryAndSet(colorValue.Attributes, ColorValueAttributes.ProfileSpecification, cxfColorValueData.set_ProfileSpecification);
            AssertObjectIsValid( cxfColorValueData.is_occurs_ok());
            cxfColorInnerValues.assign_ColorAdobeRGB( cxfColorValueData );
        }

        private void ConvertColorValueLab( ColorValueLab colorValue, inner_ColorValues cxfColorInnerValues ) {
            var cxfColorValueData = new ColorCIELab();
            var cxfColorValueSpecId = GetCxfColorValueSpecId(colorValue.IlluminantColor);
            AssertNoLmxError(cxfColorValueData.set_ColorSpecification(cxfColorValueSpecId));
            // round off to 2 digits
            SetRoundedValue(cxfColorValueData.set_L, colorValue.L, 2);
            SetRoundedValue(cxfColorValueData.set_A, colorValue.A, 2);
            SetRoundedValue(cxfColorValueData.set_B, colorValue.B, 2);
            TryAndSet(colorValue.Attributes, ColorValueAttributes.Name, cxfColorValueData.set_Name);
            AssertObjectIsValid(cxfColorValueData.is_occurs_ok());
            cxfColorInnerValues.assign_ColorCIELab( cxfColorValueData );
        }
        private void ConvertColorValueLch(ColorValueLch colorValue, inner_ColorValues cxfColorInnerValues) {
            var cxfColorValueData = new ColorCIELCh();
            var cxfColorValueSpecId = GetCxfColorValueSpecId(colorValue.IlluminantColor);
            AssertNoLmxError(cxfColorValueData.set_ColorSpecification(cxfColorValueSpecId));
            // round off to 2 digits
            SetRoundedValue(cxfColorValueData.set_L, colorValue.L, 2);
            SetRoundedValue(cxfColorValueData.set_C, colorValue.C, 2);
            SetRoundedValue(cxfColorValueData.set_H, colorValue.H, 2);
            TryAndSet(colorValue.Attributes, ColorValueAttributes.Name, cxfColorValueData.set_Name);
            AssertObjectIsValid(cxfColorValueData.is_occurs_ok());
            cxfColorInnerValues.assign_ColorCIELCh(cxfColorValueData);
        }

        private void ConvertColorValueSpectral( ColorValueSpectral colorValue, inner_ColorValues cxfColorInnerValues ) {
            var cxfColorValueData = new ReflectanceSpectrum();
            // The spectral color specification is derived from the value itself: a copy built from
            // its spec, reflectances, first wavelength and increment gets a ColorSpecification id
            // through the shared lookup.
            var cxfColorValueSpec = new ColorValueSpectral(ColorValueGenerated.No, colorValue.ColorSpec, colorValue.Reflectances, colorValue.FirstWavelength, colorValue.WavelengthIncrement);
            var illuminantColor = new IlluminantColor("Name", cxfColorValueSpec); // Used only to generate lookup for ID
            var cxfColorValueSpecId = GetCxfColorValueSpecId(illuminantColor);
            AssertNoLmxError(cxfColorValueData.set_ColorSpecification(cxfColorValueSpecId));
            // The first wavelength is cast to ushort. Each reflectance is passed through
            // MathEx.Round with 5 and inserted at its array index, so the CxF list keeps the array
            // order.
            AssertNoLmxError(cxfColorValueData.set_StartWL((ushort)colorValue.FirstWavelength));

            for (uint i = 0; i < colorValue.Reflectances.Length; i++) {
                var value = MathEx.Round(colorValue.Reflectances[i], 5);
                AssertNoLmxError(cxfColorValueData.insert_ReflectanceSpectrum(i, value));
            }
            TryAndSet(colorValue.Attributes, ColorValueAttributes.Name, cxfColorValueData.set_Name);
            AssertObjectIsValid(cxfColorValueData.is_occurs_ok());
            cxfColorInnerValues.assign_ReflectanceSpectrum( cxfColorValueData );
        }

        /// <summary>
        /// Unlike AdobeRGB, only R, G, B and Name are written, and the same cast to short drops
        /// fractions.
        /// </summary>
        private void ConvertColorValueSrgb(ColorValueRgb colorValue, inner_ColorValues cxfColorInnerValues) {
            var cxfColorValueData = new ColorSRGB();
            var cxfColorValueSpecId = GetCxfColorValueSpecId(colorValue.IlluminantColor);
            AssertNoLmxError(cxfColorValueData.set_ColorSpecification(cxfColorValueSpecId));
            AssertNoLmxError(cxfColorValueData.set_R((short)colorValue.R));
            AssertNoLmxError(cxfColorValueData.set_G((short)colorValue.G));
            AssertNoLmxError(cxfColorValueData.set_B((short)colorValue.B));
            TryAndSet(colorValue.Attributes, ColorValueAttributes.Name, cxfColorValueData.set_Name);
            AssertObjectIsValid(cxfColorValueData.is_occurs_ok());
            cxfColorInnerValues.assign_ColorSRGB(cxfColorValueData);
        }

        /// <summary>
        /// Gets the CxF color value s id.
        /// </summary>
        private string GetCxfColorValueSpecId(IlluminantColor illuminant) => GetCxfColorValueSpecId(_colorSpecConverter, _localIdTracker, illuminant);

        /// <summary>
        /// The collection is attached to Resources only when at least one specification was copied
        /// into it.
        /// </summary>
        private void AddCxfColorSpecs( Resources cxfResources ) {
            var cxfColorSpecs = new ColorSpecificationCollection();
            if (AddCxfColorSpecs(cxfColorSpecs)) {
                AssertObjectIsValid(cxfColorSpecs.is_occurs_ok());
                cxfResources.assign_ColorSpecificationCollection(cxfColorSpecs);
            }
        }
        /// <summary>
        /// Copies every ColorSpecification the tracker holds into consecutive slots starting at 0,
        /// inserting each slot and then assigning it. Returns false when there were none.
        /// </summary>
        private bool AddCxfColorSpecs( ColorSpecificationCollection cxfColorSpecs ) {
            uint spectralColorCounter = 0;
            foreach (var kvp in _localIdTracker.EnumerateObjectsOfType<ColorSpecification>()) {
                var spectralColorSpecs = kvp.Value;
                cxfColorSpecs.insert_ColorSpecification(spectralColorCounter);
                cxfColorSpecs.assign_ColorSpecification(spectralColorCounter++, spectralColorSpecs);
            }
            return spectralColorCounter != 0;
        }

        /// <summary>
        /// Adds the CxF custom resources.
        /// </summary>
        /// <param name="palette">The palette.</param>
        /// <param name="cxfDoc">The CXF document.</param>
        /// <param name="convertSettings">The convert settings.</param>
        private void AddCxfCustomResources( Palette palette, CxF cxfDoc, IPaletteExportSettings convertSettings ) {
            // Each requested type is offered to every converter, and each converter whose
            // SupportedWriteType matches appends its own entry. Two matching converters therefore
            // give two entries, and a type with no matching converter writes nothing.
            if (!convertSettings.HasCustomResourceTypesToExport)
                return;
            var cxfCustomResources = new CustomResources();
            foreach (var customResourceType in convertSettings.CustomResourceTypesToExport) {
                foreach (var resourceConverter in _customResourceConverters) {
                    if (resourceConverter.SupportedWriteType == customResourceType) {
                        AssertNoLmxError(cxfCustomResources.append_inner_CustomResources());
                        var cxfCustomResourceData = cxfCustomResources.back_inner_CustomResources();
                        // The converter receives the palette and the document built so far.
                        var cxfCustomXml = resourceConverter.ConvertToCustomXmlForWrite(palette, cxfDoc);
                        // Remove Xml Directive, not allowed inline for custom data
                        if (cxfCustomXml.StartsWith(XmlDocDirective))
                            cxfCustomXml = cxfCustomXml.Remove(0, cxfCustomXml.IndexOf("\n"));
                        // When the text began with an XML declaration, everything before the first
                        // newline has been removed but the newline itself kept: a declaration, a
                        // newline and <r/> become a newline followed by <r/>.
                        AssertNoLmxError(cxfCustomResourceData.set_any(cxfCustomXml));
                        AssertObjectIsValid(cxfCustomResourceData.is_occurs_ok());
                        AssertObjectIsValid(cxfCustomResources.is_occurs_ok());
                    }
                }
            }
            // CustomResources is assigned only when at least one entry was written.
            if (cxfCustomResources.size_inner_CustomResources() > 0)
                cxfDoc.assign_CustomResources(cxfCustomResources);
        }
        #endregion

        #region ConvertUtilities
        /// <summary>
        /// Written as ObjectType for colors that carry no ObjectType attribute.
        /// </summary>
        private const string DefaultCxfColorObjectType = "Standard";
        /// <summary>
        /// Prefix passed to the tracker when generating color ids.
        /// </summary>
        private const string CxfColorLocalIdPrefix = "C";
        /// <summary>
        /// Compared with StartsWith, so only a declaration at the very start of a converter's XML
        /// is removed.
        /// </summary>
        private const string XmlDocDirective = "<?xml";

        /// <summary>
        /// Copies the date field by field. Seconds become a float with no fractional part, so
        /// milliseconds are dropped. The offset comes from TimeZone.CurrentTimeZone for that date,
        /// whatever its Kind. An offset of -3:30 gives set_offset(-3, 30), since TimeSpan reports
        /// -3 hours and -30 minutes and the minutes are made positive.
        /// </summary>
        private static c_datetime ConvertDotNetDate(DateTime dotNetDate) {
            var cxfDate = new c_datetime {
                year = dotNetDate.Year,
                month = (uint)dotNetDate.Month,
                day = (uint)dotNetDate.Day,
                hours = (uint)dotNetDate.Hour,
                mins = (uint)dotNetDate.Minute,
                secs = (float)dotNetDate.Second
            };

            var zone = TimeZone.CurrentTimeZone;
            var offset = zone.GetUtcOffset(dotNetDate);
            if (offset.Hours == 0)
                cxfDate.is_utc = true;
            else
                cxfDate.set_offset(offset.Hours, (uint)Math.Abs(offset.Minutes));
            return cxfDate;
        }

        #endregion

        // Constructor
        protected readonly IPaletteFactory _paletteFactory;
        private readonly IColorValueFactory _colorValueFactory;
        private readonly Config.IAppLevelModel _appLevelModel;
        private readonly Utility.IFileUtility _fileUtility;
        private readonly ImportExport.IFilePathChecker _filePathChecker;
        private readonly IPaletteExportSettingsFactory _paletteExportSettingsFactory;
        private readonly Utility.ICoordinateRangeUtility _coordinateRangeUtility;
        /// <summary>
        /// Turns the document's color specifications into illuminants on import, and is handed to
        /// the id lookup on export.
        /// </summary>
        private readonly ICxf3ColorSpecConverter _colorSpecConverter;
        /// <summary>
        /// Per-conversion state shared by every step, reset and guarded by ResetLocalIdsAndDo.
        /// </summary>
        private readonly ICxf3LocalIdTracker _localIdTracker;
        private readonly Utility.ICultureConverter _cultureConverter;
        private readonly IIlluminantStateTracker _illuminantStateTracker;
        /// <summary>
        /// Plugin converters consulted for color values on import and for custom resources in both
        /// directions. Their list order decides which converter wins a namespace match on import.
        /// </summary>
        private readonly IList<ICxf3CustomResourceConverter> _customResourceConverters;

        /// <summary>
        /// StructureMap builds the converter with this constructor, which loads the custom resource
        /// converters through the plugin loader and forwards to the full constructor.
        /// </summary>
        [DefaultConstructor]
        public Cxf3PaletteConverter(IPaletteFactory paletteFactory, IColorValueFactory colorValueFactory,
                Config.IAppLevelModel appLevelModel, Utility.IFileUtility fileUtility, ImportExport.IFilePathChecker filePathChecker,
                IPaletteExportSettingsFactory paletteExportSettingsFactory, Utility.ICoordinateRangeUtility coordinateRangeUtility,
                ICxf3ColorSpecConverter colorSpecConverter, ICxf3LocalIdTracker localIdTracker, Utility.ICultureConverter cultureConverter,
                IIlluminantStateTracker illuminantStateTracker) :
                this(paletteFactory, colorValueFactory, appLevelModel, fileUtility, filePathChecker, paletteExportSettingsFactory, coordinateRangeUtility,
                        colorSpecConverter, localIdTracker, cultureConverter, illuminantStateTracker, Config.PluginLoaderHelper.LoadPluginInstances<ICxf3CustomResourceConverter>()) { }

        /// <summary>
        /// Takes the custom resource converters directly instead of loading plugins. The list is
        /// stored as given.
        /// </summary>
        public Cxf3PaletteConverter(IPaletteFactory paletteFactory, IColorValueFactory colorValueFactory,
                Config.IAppLevelModel appLevelModel, Utility.IFileUtility fileUtility, ImportExport.IFilePathChecker filePathChecker,
                IPaletteExportSettingsFactory paletteExportSettingsFactory, Utility.ICoordinateRangeUtility coordinateRangeUtility,
                ICxf3ColorSpecConverter colorSpecConverter, ICxf3LocalIdTracker localIdTracker, Utility.ICultureConverter cultureConverter,
                IIlluminantStateTracker illuminantStateTracker, IList<ICxf3CustomResourceConverter> customResourceConverters) {
            _paletteFactory = paletteFactory;
            _colorValueFactory = colorValueFactory;
            _appLevelModel = appLevelModel;
            _fileUtility = fileUtility;
            _filePathChecker = filePathChecker;
            _paletteExportSettingsFactory = paletteExportSettingsFactory;
            _coordinateRangeUtility = coordinateRangeUtility;
            _colorSpecConverter = colorSpecConverter;
            _localIdTracker = localIdTracker;
            _cultureConverter = cultureConverter;
            _illuminantStateTracker = illuminantStateTracker;
            _customResourceConverters = customResourceConverters;
        }
    }
}
