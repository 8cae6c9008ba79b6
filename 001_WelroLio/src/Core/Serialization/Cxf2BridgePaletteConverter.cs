/*
 * Reads and writes CxF documents for generated bridge palettes, on top of the palette converter it
 * derives from. On write, the bridge palette becomes CxF palette 0, with bridge and tolerance data
 * stored as custom attributes on the palette and its colors. Two more palettes are then appended:
 * palette 1 holds the bridged colors and palette 2 holds the unoptimized bridged values. On read,
 * the inherited conversion produces plain palettes. If CxF palette 0 carries the
 * IsGeneratedBridgePalette flag, those palettes are merged back into one bridge palette by
 * matching attribute names and color unique ids. Both directions depend on the same 0, 1, 2
 * palette order, and palettes of any other type go through the inherited path unchanged.
 */
using com.colorexchangeformat.v2;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.Utility;
using WelroLio.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelroLio.Core.Serialization
{
    /// <summary>
    /// Registered as a singleton, so the class keeps no per-call state: everything gathered while
    /// reading or writing lives in locals and parameters.
    /// </summary>
    [InjectedSingleton]
    public class Cxf2BridgePaletteConverter : Cxf2PaletteConverter, ICxf2BridgePaletteConverter
    {
        #region Constructor

        /// <summary>
        /// Passes every dependency to the inherited converter. The _filePathChecker,
        /// _paletteFactory and _cultureConverter used below are members of that inherited class.
        /// </summary>
        public Cxf2BridgePaletteConverter(IPaletteFactory paletteFactory, IColorValueFactory colorValueFactory, IColorNameLocalizer colorNameLocalizer, IAppLevelModel appLevelModel,
            IPaletteDictionary paletteDictionary, IShortNameCleaner shortNameCleaner, IFilePathChecker filePathChecker,
            IIlluminantStateTracker illuminantStateTracker, IPaletteExportSettingsFactory paletteExportSettingsFactory,
            ICultureConverter cultureConverter, IIlluminantColorKeyProvider illuminantColorKeyProvider, IMunsellValueParser munsellValueParser)
            : base(paletteFactory, colorValueFactory, colorNameLocalizer, appLevelModel, paletteDictionary, shortNameCleaner, filePathChecker,
                illuminantStateTracker, paletteExportSettingsFactory, cultureConverter, illuminantColorKeyProvider, munsellValueParser)
        {
        }

        #endregion

        #region Abstract class: BridgePaletteCustomAttributes

        /// <summary>
        /// Names of the palette-level custom attributes. The readers lowercase both the stored name
        /// and these constants before comparing, so the case of a name in the file does not matter.
        /// Renaming a constant stops existing files from being read. The writers spell most of
        /// these names as string literals, so a literal and its constant must be changed together.
        /// </summary>
        public abstract class BridgePaletteCustomAttributes
        {
            public const string BridgeToItemName = "BridgeToItemName";
            public const string BridgeToItemFileLocation = "BridgeToItemFileLocation";
            public const string BridgeToItemFileName = "BridgeToItemFileName";
            public const string BridgeToItemFileVersion = "BridgeToItemFileVersion";
            public const string BridgeToMode = "BridgeToMode";
            public const string DeltaECalculation = "DeltaECalculation";
            public const string DeltaEToleranceName = "DeltaEToleranceName";
            public const string DeltaEPrintThreshold = "DeltaEPrintThreshold";
            public const string DeltaELConstant = "DeltaELConstant";
            public const string DeltaECConstant = "DeltaECConstant";
            public const string DeltaEHConstant = "DeltaEHConstant";
            /// <summary>
            /// Written as true on palette 0 and read back as an integer, where any non-zero value
            /// switches ReadFromFile to the bridge path.
            /// </summary>
            public const string IsGeneratedBridgePalette = "IsGeneratedBridgePalette";
            public const string LastPrintedDate = "LastPrintedDate";
            public const string LastMeasuredDate = "LastMeasuredDate";
            public const string AccuracyRating = "AccuracyRating";
            public const string IsEligibleForOptimization = "IsEligibleForOptimization";
            public const string BridgedValueDescription = "BridgedValueDescription";
            /// <summary>
            /// Stored on CxF palette 2 rather than palette 0. It supplies the bridged value for
            /// every bridge color that has no entry in that palette.
            /// </summary>
            public const string DefaultMissingBridgeValue = "DefaultMissingBridgeValue";
        }

        #endregion

        #region Abstract class: BridgeColorCustomAttributes

        /// <summary>
        /// Names of the per-color custom attributes. They are written on the colors of CxF palettes
        /// 0 and 2 and matched case-insensitively when read.
        /// </summary>
        public abstract class BridgeColorCustomAttributes
        {
            public const string BridgedColorUniqueId = "BridgedColorUniqueId";
            public const string BridgedValue = "BridgedValue";
            public const string IsOutOfGamutForBridgedColor = "IsOutOfGamutForBridgedColor";
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Normalizes the path, loads the document, converts it with the inherited logic, and
        /// collapses the result into a single bridge palette when palette 0 is flagged. Everything
        /// that needs the CxF document must happen inside the using block, because the document is
        /// disposed when the method returns.
        /// </summary>
        public override IList<Palette> ReadFromFile(string filePath, PaletteTypes paletteType)
        {
            var inputFilePath = _filePathChecker.ConvertToValidInputCxfFilePath(filePath);

            using (CxF docObject = new CxF())
            {
                // loadFile reports failure through its return value, which AssertNoLmxError
                // checks, instead of throwing.
                AssertNoLmxError(docObject.loadFile(inputFilePath));

                IList<Palette> palettes = ConvertFromCxfDoc(docObject, paletteType);

                // The flag check runs on the raw document after ConvertFromCxfDoc, because the
                // bridge merge needs both the converted palettes and the raw custom attributes.
                if (IsCxfForGeneratedBridgePalette(docObject))
                {
                    return new List<Palette> { ConvertReadPalettesToBridgePalette(docObject, palettes) };
                }
                return palettes;
            }
        }

        /// <summary>
        /// Only palettes of type GeneratedBridge get the three-palette bridge layout. Every other
        /// palette type is written by the inherited converter.
        /// </summary>
        public override string WritePaletteToFile(Palette palette, string filePath, IPaletteExportSettings exportSettings)
        {
            if (palette.PaletteType == PaletteTypes.GeneratedBridge)
            {
                return CreateFromBridgePalette(palette, exportSettings, filePath);
            }
            return base.WritePaletteToFile(palette, filePath, exportSettings);
        }

        #endregion

        #region Bridge Writing

        /// <summary>
        /// Clones the settings so that forcing ColorExportType to Original does not change the
        /// caller's object. The order of steps matters. Palette 0 and its attributes are written
        /// first, then palette 1 is appended, then palette 2. Color attributes for palette 2 can
        /// only be added after AddUnoptimizedBridgedValuesPalette has appended it, and the reader
        /// expects exactly this index layout.
        /// </summary>
        public CxF WriteBridgePaletteToDocObject(Palette bridgePalette, IPaletteExportSettings convertSettings)
        {
            IPaletteExportSettings bridgedConvertSettings = convertSettings.Clone();
            bridgedConvertSettings.ColorExportType = ColorExportTypes.Original;

            var cxfDoc = WritePaletteToCxfDoc(bridgePalette, bridgedConvertSettings);

            AddBridgePaletteCustomAttributes(cxfDoc, bridgePalette);
            // Index 0 targets the bridge palette written by WritePaletteToCxfDoc, whose color
            // unique ids match the bridge palette's ObjectIds.
            AddBridgeColorCustomAttributes(cxfDoc, 0, bridgePalette.Colors.Cast<Color>());
            AddBridgedValuesPalette(cxfDoc, bridgePalette, bridgedConvertSettings);

            // Returns the cloned unoptimized colors so their gamut and bridged-value attributes
            // can be put onto the CxF colors of palette 2.
            var unoptimizedColors = AddUnoptimizedBridgedValuesPalette(cxfDoc, bridgePalette, bridgedConvertSettings);
            AddBridgeColorCustomAttributes(cxfDoc, 2, unoptimizedColors);

            return cxfDoc;
        }

        /// <summary>
        /// Returns the normalized output path rather than the one passed in, so callers learn where
        /// the file was actually written. The document is disposed after writing, even when
        /// AssertNoLmxError throws.
        /// </summary>
        private string CreateFromBridgePalette(Palette bridgePalette, IPaletteExportSettings convertSettings, string filePath)
        {
            var outputFilePath = _filePathChecker.ConvertToValidOutputCxfFilePath(filePath);
            using (var docObject = WriteBridgePaletteToDocObject(bridgePalette, convertSettings))
            {
                AssertNoLmxError(docObject.writeFile(outputFilePath));
            }
            return outputFilePath;
        }

        /// <summary>
        /// Writes to back_Palette, which is palette 0 only because this runs before any extra
        /// palette is appended. The file location, name and version are written together or not at
        /// all, because the reader rejects a file that has only some of them. The tolerance name is
        /// written only for non-system tolerances. Each delta E constant is written only when the
        /// tolerance uses it, and the reader requires exactly those constants.
        /// </summary>
        private static void AddBridgePaletteCustomAttributes(CxF cxfDoc, Palette bridgePalette)
        {
            PaletteType currentCxfPalette = cxfDoc.back_Palette();
            CreateAndAddAttribute(currentCxfPalette, BridgePaletteCustomAttributes.BridgeToItemName, bridgePalette.BridgeToItem.Name);
            if (bridgePalette.BridgeToItem.FileLocation != ItemFileLocations.NotSet)
            {
                CreateAndAddAttribute(currentCxfPalette, "BridgeToItemFileLocation", bridgePalette.BridgeToItem.FileLocation.ToString());
                CreateAndAddAttribute(currentCxfPalette, "BridgeToItemFileName", bridgePalette.BridgeToItem.FileName);
                CreateAndAddAttribute(currentCxfPalette, "BridgeToItemFileVersion", bridgePalette.BridgeToItemOriginalFileVersion);
            }
            CreateAndAddAttribute(currentCxfPalette, "BridgeToMode", bridgePalette.BridgeToItem.BridgeToMode.ToString());

            var tolerance = bridgePalette.SelectedTolerance;
            CreateAndAddAttribute(currentCxfPalette, "DeltaECalculation", tolerance.DeltaECalculation.ToString());
            if (!tolerance.IsSystemTolerance)
            {
                CreateAndAddAttribute(currentCxfPalette, "DeltaEToleranceName", tolerance.Name);
            }
            CreateAndAddAttribute(currentCxfPalette, "DeltaEPrintThreshold", tolerance.BridgeGamutThreshold);
            if (tolerance.UsesLConstant)
            {
                CreateAndAddAttribute(currentCxfPalette, "DeltaELConstant", tolerance.LConstant);
            }
            if (tolerance.UsesCConstant)
            {
                CreateAndAddAttribute(currentCxfPalette, "DeltaECConstant", tolerance.CConstant);
            }
            if (tolerance.UsesHConstant)
            {
                CreateAndAddAttribute(currentCxfPalette, "DeltaEHConstant", tolerance.HConstant);
            }

            CreateAndAddAttribute(currentCxfPalette, "IsGeneratedBridgePalette", true);
            CreateAndAddAttribute(currentCxfPalette, "LastPrintedDate", bridgePalette.LastPrintedDate);
            CreateAndAddAttribute(currentCxfPalette, "LastMeasuredDate", bridgePalette.LastMeasuredDate);
            CreateAndAddAttribute(currentCxfPalette, "AccuracyRating", bridgePalette.AccuracyRating);
            CreateAndAddAttribute(currentCxfPalette, "IsEligibleForOptimization", bridgePalette.IsEligibleForOptimization);
            // Takes the description from the first color, so the palette must have at least one
            // color. A single description stands for the whole palette, and the reader hands it
            // back to every color.
            CreateAndAddAttribute(currentCxfPalette, "BridgedValueDescription", bridgePalette.Colors[0].BridgedValueDescription);
        }

        /// <summary>
        /// Finds each source color in the last color set of the target CxF palette by ObjectId, and
        /// silently skips colors that have no match. BridgedColorUniqueId is written only for
        /// colors that have a bridged color. The gamut flag goes through ToNonEmptyString and is
        /// read back with ConvertToNullableBool, so a null flag survives the round trip.
        /// </summary>
        private static void AddBridgeColorCustomAttributes(CxF cxfDoc, int targetCxfPaletteIndex, IEnumerable<Color> sourceColors)
        {
            ColorSetType currentColorSet = cxfDoc.get_Palette((uint)targetCxfPaletteIndex).back_ColorSet();
            foreach (var eachColor in sourceColors)
            {
                var cxfColor = FindCxfColorByUniqueId(currentColorSet, eachColor.ObjectId);
                if (cxfColor != null)
                {
                    if (eachColor.HasBridgedColor)
                    {
                        CreateAndAddAttribute(cxfColor, "BridgedColorUniqueId", eachColor.BridgedColor.ObjectId);
                    }
                    CreateAndAddAttribute(cxfColor, "BridgedValue", eachColor.BridgedValue);
                    CreateAndAddAttribute(cxfColor, "IsOutOfGamutForBridgedColor", eachColor.IsOutOfGamutForBridgedColor.ToNonEmptyString());
                }
            }
        }

        /// <summary>
        /// Linear scan that returns the first color with an equal UniqueID, or null if there is
        /// none. Calling it once per color makes attribute writing and unoptimized reading
        /// quadratic in the number of colors.
        /// </summary>
        private static ColorType FindCxfColorByUniqueId(ColorSetType cxfColorSet, string colorId)
        {
            for (uint i = 0; i < cxfColorSet.size_Color(); i++)
            {
                ColorType cxfColor = cxfColorSet.get_Color(i);
                if (cxfColor.UniqueID == colorId)
                {
                    return cxfColor;
                }
            }
            return null;
        }

        /// <summary>
        /// Colors without a bridged color are left out, so palette 1 can be shorter than palette 0.
        /// The reader links the two by the BridgedColorUniqueId attribute, never by position.
        /// </summary>
        private void AddBridgedValuesPalette(CxF cxfDoc, Palette bridgePalette, IPaletteExportSettings convertSettings)
        {
            var colors = bridgePalette.Colors.Cast<Color>()
                .Where(color => color.BridgedColor != null)
                .Select(color => color.BridgedColor);

            AddAdditionalBridgePalette(cxfDoc, bridgePalette, convertSettings, BridgePaletteNameFormat, colors);
        }

        /// <summary>
        /// Each clone takes the bridged color's values but the unoptimized color's Name and
        /// ObjectId. This lets the reader find it by the bridge color's id and then link it to
        /// itself through its own UniqueID.
        /// </summary>
        private IEnumerable<Color> AddUnoptimizedBridgedValuesPalette(CxF cxfDoc, Palette bridgePalette, IPaletteExportSettings convertSettings)
        {
            const string UnoptimizedPaletteNameFormat = "{0} (Unoptimized Bridge Values)";

            IList<IColor> unoptimizedPaletteColors = bridgePalette.UnoptimizedBridgeToPalette.Colors;
            IList<Color> colors = new List<Color>();
            bool defaultBridgedValueFound = false;
            string defaultBridgedValue = null;
            foreach (Color eachColor in unoptimizedPaletteColors)
            {
                if (eachColor.HasBridgedColor)
                {
                    var clonedBridgedColor = eachColor.BridgedColor.Clone(false);
                    clonedBridgedColor.Name = eachColor.Name;
                    clonedBridgedColor.ObjectId = eachColor.ObjectId;

                    // Copies the description, bridged value and gamut flag from the unoptimized
                    // color onto the clone. These are the values that
                    // AddBridgeColorCustomAttributes later writes for palette 2.
                    clonedBridgedColor.SetFixedBridgedColorValues(null, eachColor.BridgedValueDescription,
                        eachColor.BridgedValue, eachColor.IsOutOfGamutForBridgedColor);

                    colors.Add(clonedBridgedColor);
                }
                else if (!defaultBridgedValueFound)
                {
                    defaultBridgedValueFound = true;
                    defaultBridgedValue = eachColor.BridgedValue;
                }
            }

            var unoptimizedPalette = AddAdditionalBridgePalette(cxfDoc, bridgePalette, convertSettings, UnoptimizedPaletteNameFormat, colors);
            // The default attribute is written only when at least one color lacked a bridged
            // color. On read, a missing palette-2 entry with no default makes the file invalid.
            if (defaultBridgedValueFound)
            {
                CreateAndAddAttribute(unoptimizedPalette, BridgePaletteCustomAttributes.DefaultMissingBridgeValue, defaultBridgedValue);
            }
            return colors;
        }

        /// <summary>
        /// Appends a new CxF palette and fills it in. It records the bridge palette's creation date
        /// as change history, formats the name from the bridge palette name (for example "Spring"
        /// becomes "Spring (Unoptimized Bridge Values)"), and converts the colors. It then checks
        /// the palette's occurrence constraints and returns it so the caller can add more
        /// attributes.
        /// </summary>
        private PaletteType AddAdditionalBridgePalette(CxF cxfDoc, Palette bridgePalette, IPaletteExportSettings convertSettings,
            string paletteNameFormatString, IEnumerable<Color> colors)
        {
            AssertNoLmxError(cxfDoc.append_Palette());
            PaletteType currentCxfPalette = cxfDoc.back_Palette();
            AssertNoLmxError(currentCxfPalette.append_ChangeHistory(ConvertDotNetDate(bridgePalette.CreatedDate)));
            var paletteName = string.Format(paletteNameFormatString, bridgePalette.Name);
            AssertNoLmxError(currentCxfPalette.set_PaletteName(paletteName));
            ConvertColorsToCxfColors(colors, currentCxfPalette, convertSettings);
            AssertObjectIsValid(currentCxfPalette.is_occurs_ok());
            return currentCxfPalette;
        }

        #endregion

        #region Bridge Reading

        /// <summary>
        /// Looks only at CxF palette 0 and returns false for a document with no palettes. The first
        /// attribute whose name matches decides the result: its integer value is converted so that
        /// 0 gives false and anything else gives true.
        /// </summary>
        private static bool IsCxfForGeneratedBridgePalette(CxF doc)
        {
            if (doc.size_Palette() == 0) { return false; }
            PaletteType currentCxfPalette = doc.get_Palette(0);
            for (uint i = 0; i < currentCxfPalette.size_CustomAttribute(); i++)
            {
                CustomAttributeType customAttribute = currentCxfPalette.get_CustomAttribute(i);
                string customAttributeName = customAttribute.Name.ToLower();
                if (customAttributeName == BridgePaletteCustomAttributes.IsGeneratedBridgePalette.ToLower())
                {
                    return Convert.ToBoolean(customAttribute.ValueChoice.IntegerValue);
                }
            }
            return false;
        }

        /// <summary>
        /// Needs at least the three palettes the writer produces. It relies on the converted list
        /// keeping the CxF palette order, so palettes[i] corresponds to doc.get_Palette(i). Palette
        /// 0 is turned into the bridge palette in place. A new empty unoptimized palette with the
        /// same name is attached to it and filled by ConvertReadUnoptimizedColorValues.
        /// </summary>
        private Palette ConvertReadPalettesToBridgePalette(CxF doc, IList<Palette> palettes)
        {
            if (palettes.Count < 3)
            {
                throw new ApplicationException(Resources.CxF_Error_Bad_Bridge_File_Palette);
            }

            Palette bridgePalette = palettes[0];
            bridgePalette.PaletteType = PaletteTypes.GeneratedBridge;
            bridgePalette.UnoptimizedBridgeToPalette = (Palette)_paletteFactory.Create(bridgePalette.Name, PaletteOrigins.NotSet, PaletteTypes.GeneratedBridge);

            IList<Color> colors = bridgePalette.Colors.Cast<Color>().ToList();
            PaletteType currentCxfPalette = doc.get_Palette(0);

            // Palette attributes are read before any colors because their bridged value
            // description is passed to every color.
            string bridgeValueDescription = ReadBridgePaletteCustomAttributes(currentCxfPalette, bridgePalette);
            ReadBridgePaletteDeltaECustomAttributes(currentCxfPalette, bridgePalette);

            ColorSetType currentColorSet = currentCxfPalette.get_ColorSet(0);
            IList<Color> bridgeValueColors = palettes[1].Colors.Cast<Color>().ToList();
            // Pairs the converted colors with the CxF colors of the first color set by position,
            // not by id. This relies on the inherited reader keeping the CxF color order and
            // count. Bridged colors are then looked up in palette 1 by id.
            ReadBridgeColorCustomAttributes(currentColorSet, colors, bridgeValueColors, bridgeValueDescription);

            PaletteType unoptimizedCxfPalette = doc.get_Palette(2);
            IList<Color> unoptimizedReadColors = palettes[2].Colors.Cast<Color>().ToList();
            ConvertReadUnoptimizedColorValues(unoptimizedCxfPalette, unoptimizedReadColors, bridgePalette, bridgeValueDescription);

            return bridgePalette;
        }

        /// <summary>
        /// Collects the palette-level bridge attributes. If an attribute appears more than once,
        /// the last one wins. The item name, mode, both dates, accuracy rating, eligibility flag
        /// and description are all required, and dates are parsed through the culture converter.
        /// Every failure throws ApplicationException with the bad-palette message. On success it
        /// sets the bridge item as a static import, marks the bridge info complete, and returns the
        /// description for use when reading colors.
        /// </summary>
        private string ReadBridgePaletteCustomAttributes(PaletteType currentCxfPalette, Palette bridgePalette)
        {
            bool bridgeToItemNameFound = false;
            bool bridgeToItemFileLocationFound = false;
            bool bridgeToItemFileNameFound = false;
            bool bridgeToItemFileVersionFound = false;
            bool bridgeToModeFound = false;
            bool lastPrintedDateFound = false;
            bool lastPrintedMeasuredFound = false;
            bool accuracyRatingFound = false;
            bool isEligibleForOptimizationFound = false;
            bool bridgedValueDescriptionFound = false;

            string bridgeToItemName = null;
            string bridgeToItemFileLocation = null;
            string bridgeToItemFileName = null;
            string bridgeToItemFileVersion = null;
            string bridgeToMode = null;
            string bridgeValueDescription = null;

            for (uint i = 0; i < currentCxfPalette.size_CustomAttribute(); i++)
            {
                CustomAttributeType customAttribute = currentCxfPalette.get_CustomAttribute(i);
                string customAttributeName = customAttribute.Name.ToLower();
                if (customAttributeName == BridgePaletteCustomAttributes.BridgeToItemName.ToLower())
                {
                    bridgeToItemNameFound = true;
                    bridgeToItemName = customAttribute.ValueChoice.StringValue;
                }
                else if (customAttributeName == BridgePaletteCustomAttributes.BridgeToItemFileLocation.ToLower())
                {
                    bridgeToItemFileLocationFound = true;
                    bridgeToItemFileLocation = customAttribute.ValueChoice.StringValue;
                }
                else if (customAttributeName == BridgePaletteCustomAttributes.BridgeToItemFileName.ToLower())
                {
                    bridgeToItemFileNameFound = true;
                    bridgeToItemFileName = customAttribute.ValueChoice.StringValue;
                }
                else if (customAttributeName == BridgePaletteCustomAttributes.BridgeToItemFileVersion.ToLower())
                {
                    bridgeToItemFileVersionFound = true;
                    bridgeToItemFileVersion = customAttribute.ValueChoice.StringValue;
                }
                else if (customAttributeName == BridgePaletteCustomAttributes.BridgeToMode.ToLower())
                {
                    bridgeToModeFound = true;
                    bridgeToMode = customAttribute.ValueChoice.StringValue;
                }
                else if (customAttributeName == BridgePaletteCustomAttributes.LastPrintedDate.ToLower())
                {
                    lastPrintedDateFound = true;
                    DateTime lastPrintedDate = _cultureConverter.ToDateTime(customAttribute.ValueChoice.StringValue);
                    bridgePalette.LastPrintedDate = lastPrintedDate;
                }
                else if (customAttributeName == BridgePaletteCustomAttributes.LastMeasuredDate.ToLower())
                {
                    lastPrintedMeasuredFound = true;
                    DateTime lastMeasuredDate = _cultureConverter.ToDateTime(customAttribute.ValueChoice.StringValue);
                    bridgePalette.LastMeasuredDate = lastMeasuredDate;
                }
                else if (customAttributeName == BridgePaletteCustomAttributes.AccuracyRating.ToLower())
                {
                    accuracyRatingFound = true;
                    bridgePalette.AccuracyRating = customAttribute.ValueChoice.IntegerValue;
                }
                else if (customAttributeName == BridgePaletteCustomAttributes.IsEligibleForOptimization.ToLower())
                {
                    isEligibleForOptimizationFound = true;
                    bridgePalette.IsEligibleForOptimization = Convert.ToBoolean(customAttribute.ValueChoice.IntegerValue);
                }
                else if (customAttributeName == BridgePaletteCustomAttributes.BridgedValueDescription.ToLower())
                {
                    bridgedValueDescriptionFound = true;
                    bridgeValueDescription = customAttribute.ValueChoice.StringValue;
                }
            }
            if (!bridgeToItemNameFound || !bridgeToModeFound || !lastPrintedDateFound
                || !lastPrintedMeasuredFound || !accuracyRatingFound || !isEligibleForOptimizationFound
                || !bridgedValueDescriptionFound)
            {
                throw new ApplicationException(Resources.CxF_Error_Bad_Bridge_File_Palette);
            }
            // The three file attributes must be all present or all absent. For example, a file
            // with a location and a file name but no version is rejected.
            if (bridgeToItemFileLocationFound != bridgeToItemFileNameFound || bridgeToItemFileLocationFound != bridgeToItemFileVersionFound
                || bridgeToItemFileNameFound != bridgeToItemFileVersionFound)
            {
                throw new ApplicationException(Resources.CxF_Error_Bad_Bridge_File_Palette);
            }

            var bridgeModeValue = Enum<BridgeToModes>.Parse(bridgeToMode);
            // The location is parsed only when it was present, and NotSet is used otherwise. This
            // mirrors the writer, which omits all three file attributes when the location is
            // NotSet.
            var bridgeToLocationValue = bridgeToItemFileLocationFound ? Enum<ItemFileLocations>.Parse(bridgeToItemFileLocation) : ItemFileLocations.NotSet;
            var bridgeNamedItem = new GenericNamedBridgeItem
            {
                Name = bridgeToItemName,
                BridgeToMode = bridgeModeValue,
                FileLocation = bridgeToLocationValue,
                FileName = bridgeToItemFileName,
                FileVersion = bridgeToItemFileVersion
            };
            bridgePalette.SetBridgeToItem(bridgeNamedItem, isStaticImport: true);
            bridgePalette.IsBridgeInfoComplete = true;

            return bridgeValueDescription;
        }

        /// <summary>
        /// Rebuilds the delta E tolerance from palette 0. The calculation and the print threshold
        /// are required, and the name is optional because the writer omits it for system
        /// tolerances. A constant is required exactly when the rebuilt tolerance uses it, and any
        /// constant that is present is applied. For example, a tolerance that uses L and C but has
        /// only an L constant in the file is rejected.
        /// </summary>
        private static void ReadBridgePaletteDeltaECustomAttributes(PaletteType currentCxfPalette, Palette bridgePalette)
        {
            bool deltaECalcFound = false;
            bool deltaEPrintTolerenceFound = false;
            bool lConstantFound = false;
            bool cConstantFound = false;
            bool hConstantFound = false;

            // These starting values are never used, because a missing calculation or threshold
            // throws before the tolerance is built.
            DeltaECalculations deltaECalc = DeltaECalculations.NotSet;
            string toleranceName = null;
            double printThreshold = 0;
            double lConstant = 0;
            double cConstant = 0;
            double hConstant = 0;

            for (uint i = 0; i < currentCxfPalette.size_CustomAttribute(); i++)
            {
                CustomAttributeType customAttribute = currentCxfPalette.get_CustomAttribute(i);
                string customAttributeName = customAttribute.Name.ToLower();
                if (customAttributeName == BridgePaletteCustomAttributes.DeltaECalculation.ToLower())
                {
                    deltaECalcFound = true;
                    deltaECalc = Enum<DeltaECalculations>.Parse(customAttribute.ValueChoice.StringValue);
                }
                else if (customAttributeName == BridgePaletteCustomAttributes.DeltaEToleranceName.ToLower())
                {
                    toleranceName = customAttribute.ValueChoice.StringValue;
                }
                else if (customAttributeName == BridgePaletteCustomAttributes.DeltaEPrintThreshold.ToLower())
                {
                    deltaEPrintTolerenceFound = true;
                    printThreshold = customAttribute.ValueChoice.DoubleValue;
                }
                else if (customAttributeName == BridgePaletteCustomAttributes.DeltaELConstant.ToLower())
                {
                    lConstantFound = true;
                    lConstant = customAttribute.ValueChoice.DoubleValue;
                }
                else if (customAttributeName == BridgePaletteCustomAttributes.DeltaECConstant.ToLower())
                {
                    cConstantFound = true;
                    cConstant = customAttribute.ValueChoice.DoubleValue;
                }
                else if (customAttributeName == BridgePaletteCustomAttributes.DeltaEHConstant.ToLower())
                {
                    hConstantFound = true;
                    hConstant = customAttribute.ValueChoice.DoubleValue;
                }
            }
            if (!deltaECalcFound || !deltaEPrintTolerenceFound)
            {
                throw new ApplicationException(Resources.CxF_Error_Bad_Bridge_File_Palette);
            }

            // The tolerance must be built first, because only it can say which constants the
            // chosen calculation uses.
            var tolerance = new DeltaETolerance(deltaECalc, toleranceName, printThreshold);
            if ((tolerance.UsesLConstant && !lConstantFound)
                || (tolerance.UsesCConstant && !cConstantFound)
                || (tolerance.UsesHConstant && !hConstantFound))
            {
                throw new ApplicationException(Resources.CxF_Error_Bad_Bridge_File_Palette);
            }
            if (lConstantFound) { tolerance.LConstant = lConstant; }
            if (cConstantFound) { tolerance.CConstant = cConstant; }
            if (hConstantFound) { tolerance.HConstant = hConstant; }
            bridgePalette.SelectedTolerance = tolerance;
        }

        /// <summary>
        /// Applies the color attributes to palette 0's colors by index. Bridged colors are matched
        /// by their stored BridgedColorUniqueId, and there is no fallback to the color's own id.
        /// </summary>
        private static void ReadBridgeColorCustomAttributes(ColorSetType currentColorSet, IList<Color> colors,
            IEnumerable<Color> bridgeValueColors, string bridgeValueDescription)
        {
            for (int i = 0; i < colors.Count; i++)
            {
                var cxfColor = currentColorSet.get_Color((uint)i);
                var contractColor = colors[i];
                ApplyBridgeColorCustomAttributes(cxfColor, bridgeValueColors, contractColor, bridgeValueDescription, false);
            }
        }

        /// <summary>
        /// BridgedValue and IsOutOfGamutForBridgedColor are required, and a missing one throws the
        /// bad-color error. BridgedColorUniqueId is optional. When useColorIdAsBridgeId is set, the
        /// color's own UniqueID replaces any stored id. If no color in bridgeValueColors matches
        /// the id, or there is no id at all, the target still gets the value and gamut flag but no
        /// linked bridged color. If several colors match, the first one wins.
        /// </summary>
        private static void ApplyBridgeColorCustomAttributes(ColorType cxfColor, IEnumerable<Color> bridgeValueColors,
            Color targetColor, string bridgeValueDescription, bool useColorIdAsBridgeId)
        {
            bool bridgedColorUniqueIdFound = false;
            bool bridgedValueFound = false;
            bool outOfGamutFound = false;

            string bridgedColorUniqueId = null;
            string bridgedValue = null;
            bool? bridgedOutOfGamut = null;

            for (uint i = 0; i < cxfColor.size_CustomAttribute(); i++)
            {
                CustomAttributeType customAttribute = cxfColor.get_CustomAttribute(i);
                string customAttributeName = customAttribute.Name.ToLower();
                if (customAttributeName == BridgeColorCustomAttributes.BridgedColorUniqueId.ToLower())
                {
                    bridgedColorUniqueIdFound = true;
                    bridgedColorUniqueId = customAttribute.ValueChoice.StringValue;
                }
                else if (customAttributeName == BridgeColorCustomAttributes.BridgedValue.ToLower())
                {
                    bridgedValueFound = true;
                    bridgedValue = customAttribute.ValueChoice.StringValue;
                }
                else if (customAttributeName == BridgeColorCustomAttributes.IsOutOfGamutForBridgedColor.ToLower())
                {
                    outOfGamutFound = true;
                    bridgedOutOfGamut = customAttribute.ValueChoice.StringValue.ConvertToNullableBool();
                }
            }
            if (!bridgedValueFound || !outOfGamutFound)
            {
                throw new ApplicationException(Resources.CxF_Error_Bad_Bridge_File_Color);
            }
            if (useColorIdAsBridgeId)
            {
                bridgedColorUniqueIdFound = true;
                bridgedColorUniqueId = cxfColor.UniqueID;
            }

            Color bridgeColor = null;
            if (bridgedColorUniqueIdFound)
            {
                bridgeColor = bridgeValueColors.FirstOrDefault(eachBridgedColor => eachBridgedColor.ObjectId == bridgedColorUniqueId);
            }

            targetColor.SetFixedBridgedColorValues(bridgeColor, bridgeValueDescription, bridgedValue, bridgedOutOfGamut);
        }

        /// <summary>
        /// Rebuilds the unoptimized palette with one new color per bridge palette color, in bridge
        /// palette order, carrying the same Name and ObjectId. Each color is looked up among the
        /// CxF colors of palette 2's last color set. When it is found, it is linked through its own
        /// UniqueID to the matching converted palette-2 color. When it is missing, it gets the
        /// palette default, and the file is rejected if there is no default.
        /// </summary>
        private static void ConvertReadUnoptimizedColorValues(PaletteType unoptimizedCxfPalette, IEnumerable<Color> unoptimizedReadColors,
            Palette bridgePalette, string bridgeValueDescription)
        {
            Palette targetPalette = bridgePalette;
            Palette sourcePalette = bridgePalette.UnoptimizedBridgeToPalette;

            ColorSetType cxfColorSet = unoptimizedCxfPalette.back_ColorSet();

            bool defaultBridgedValueFound;
            string defaultBridgedValue;
            FindDefaultBridgedValuesInCxfPalette(unoptimizedCxfPalette, out defaultBridgedValueFound, out defaultBridgedValue);
            // Missing colors always get a null gamut flag, because the writer stores only a
            // default value and no default flag.
            bool? defaultOutOfGamut = default(bool?);

            foreach (Color bridgedColor in targetPalette.Colors)
            {
                Color color = new Color
                {
                    Name = bridgedColor.Name,
                    ObjectId = bridgedColor.ObjectId
                };
                // The color is added before its values are known, so the unoptimized palette
                // matches the bridge palette one to one even though palette 2 in the file may hold
                // fewer colors.
                sourcePalette.Colors.Add(color);

                ColorType cxfColor = FindCxfColorByUniqueId(cxfColorSet, bridgedColor.ObjectId);
                if (cxfColor == null)
                {
                    if (!defaultBridgedValueFound)
                    {
                        throw new ApplicationException(Resources.CxF_Error_Bad_Bridge_File_Palette);
                    }
                    color.SetFixedBridgedColorValues(null, bridgeValueDescription, defaultBridgedValue, defaultOutOfGamut);
                    continue;
                }
                ApplyBridgeColorCustomAttributes(cxfColor, unoptimizedReadColors, color, bridgeValueDescription, true);
            }
        }

        /// <summary>
        /// Scans all of the palette's attributes, and the last matching one wins. The found flag is
        /// separate from the value, so an attribute whose string is null still counts as a default
        /// being present.
        /// </summary>
        private static void FindDefaultBridgedValuesInCxfPalette(PaletteType unoptimizedCxfPalette, out bool defaultBridgedValueFound, out string defaultBridgedValue)
        {
            defaultBridgedValueFound = false;
            defaultBridgedValue = null;
            for (uint i = 0; i < unoptimizedCxfPalette.size_CustomAttribute(); i++)
            {
                CustomAttributeType customAttribute = unoptimizedCxfPalette.get_CustomAttribute(i);
                string customAttributeName = customAttribute.Name.ToLower();
                if (customAttributeName == BridgePaletteCustomAttributes.DefaultMissingBridgeValue.ToLower())
                {
                    defaultBridgedValueFound = true;
                    defaultBridgedValue = customAttribute.ValueChoice.StringValue;
                }
            }
        }

        #endregion
    }
}
