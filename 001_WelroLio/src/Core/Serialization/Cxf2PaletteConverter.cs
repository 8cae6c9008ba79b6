/*
 * Converts palettes to and from CxF2 documents in both directions. Import loads a document from a
 * file or a string and turns each CxF palette into a Palette: it reads the palette's custom
 * attributes, checks the measurement specifications of each color set, and builds a Color from
 * every CxF color using the colorspaces it can read. Only the first non-fatal problem is kept, in
 * LastImportWarning. Export starts from a standard header and writes one CxF palette, or two
 * (original and bridged) when both are requested, each with a single color set, adding every
 * colorspace value together with the collection-level specification it needs. Every binding call
 * is checked through AssertNoLmxError or AssertObjectIsValid, so any failed append, set or
 * occurrence check becomes an ApplicationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using WelroLio.Core.ImportExport;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.Models;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorObjectSupport;
using com.colorexchangeformat.v2;
using WelroLio.Properties;

namespace WelroLio.Core.Serialization
{
	/// <summary>
	/// LastImportWarning is instance state on this object. ConvertFromCxfDoc clears it, so after a
	/// conversion it describes only that document. A ReadFromString call whose parse fails returns
	/// before it is cleared, leaving the earlier value in place.
	/// </summary>
	[InjectedSingleton]
	public class Cxf2PaletteConverter : ICxf2PaletteConverter, ICxfPaletteConverter
	{
		/// <summary>
		/// The collaborators are set once by the constructor and never reassigned. The protected
		/// ones are also visible to derived converters.
		/// </summary>
		protected readonly IPaletteFactory _paletteFactory;
		private readonly IColorValueFactory _colorValueFactory;
		private readonly IColorNameLocalizer _colorNameLocalizer;
		private readonly IAppLevelModel _appLevelModel;
		private readonly IPaletteDictionary _paletteDictionary;
		private readonly IShortNameCleaner _shortNameCleaner;
		protected readonly IFilePathChecker _filePathChecker;
		private readonly IIlluminantStateTracker _illuminantStateTracker;
		private readonly IPaletteExportSettingsFactory _paletteExportSettingsFactory;
		protected readonly ICultureConverter _cultureConverter;
		private readonly IIlluminantColorKeyProvider _illuminantColorKeyProvider;
		private readonly IMunsellValueParser _munsellValueParser;

		/// <summary>
		/// New code that should be compatible with CxF2 format used by Commit 1.3.0.
		/// </summary>
		/// <param name="paletteFactory">Factory to create <see cref="Palette"/> for import.</param>
		/// <param name="colorValueFactory">Factory to create <see cref="ColorValue"/> for import.</param>
		/// <param name="colorNameLocalizer">Service to localize imported <see cref="Color"/> names.</param>
		/// <param name="appLevelModel">Model to get product version from.</param>
		/// <param name="paletteDictionary">Used to detect imported <see cref="Palette"/>.ObjectId conflicts.</param>
		/// <param name="shortNameCleaner">Service that detects and extracts ShortName in imported <see cref="Color"/>.</param>
		/// <param name="filePathChecker">Service to back up existing file before overwriting it.</param>
		/// <param name="illuminantStateTracker">Tracker that knows standard <see cref="IlluminantColor"/>s and what illuminant tur observer to export when unknown.</param>
		/// <param name="paletteExportSettingsFactory">Factory to create <see cref="IPaletteExportSettings"/> that specify which colorspaces to export.</param>
		public Cxf2PaletteConverter(
			IPaletteFactory paletteFactory,
			IColorValueFactory colorValueFactory,
			IColorNameLocalizer colorNameLocalizer,
			IAppLevelModel appLevelModel,
			IPaletteDictionary paletteDictionary,
			IShortNameCleaner shortNameCleaner,
			IFilePathChecker filePathChecker,
			IIlluminantStateTracker illuminantStateTracker,
			IPaletteExportSettingsFactory paletteExportSettingsFactory,
			ICultureConverter cultureConverter,
			IIlluminantColorKeyProvider illuminantColorKeyProvider,
			IMunsellValueParser munsellValueParser)
		{
			_paletteFactory = paletteFactory;
			_colorValueFactory = colorValueFactory;
			_colorNameLocalizer = colorNameLocalizer;
			_appLevelModel = appLevelModel;
			_paletteDictionary = paletteDictionary;
			_shortNameCleaner = shortNameCleaner;
			_filePathChecker = filePathChecker;
			_illuminantStateTracker = illuminantStateTracker;
			_paletteExportSettingsFactory = paletteExportSettingsFactory;
			_cultureConverter = cultureConverter;
			_illuminantColorKeyProvider = illuminantColorKeyProvider;
			_munsellValueParser = munsellValueParser;
		}

		#region Class constants and fields

		/// <summary>
		/// One logger is shared by all instances; it is used only for the debug message about
		/// illuminant types that CxF2 cannot name.
		/// </summary>
		private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// Read once when the type is initialised, so a later change to the log level does not turn
		/// the illuminant debug message on or off.
		/// </summary>
		private static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;

		/// <summary>
		/// How to format a bridge palette name, used when palette export wants both corner and bridged palettes.
		/// Parameter = original palette name.
		/// </summary>
		protected const string BridgePaletteNameFormat = "{0} (Current Bridge Values)";

		#endregion


		#region Public interface

		#region Importing

		/// <summary>
		/// Throws on any load error, unlike ReadFromString, which returns null when the text cannot
		/// be parsed.
		/// </summary>
		public virtual IList<Palette> ReadFromFile(string filePath, PaletteTypes paletteType)
		{
			// The checked and converted path is the one loaded; the raw argument is not used after
			// this.
			string validFilePath = _filePathChecker.ConvertToValidInputCxfFilePath(filePath);

			using (CxF cxfDoc = new CxF())
			{
				var resultCode = cxfDoc.loadFile(validFilePath);
				AssertNoLmxError(resultCode);
				// Conversion runs inside the using block because the palettes are read out of the
				// live document before it is disposed.
				return ConvertFromCxfDoc(cxfDoc, paletteType);
			}
		}

		/// <summary>
		/// A null input gives null rather than an exception, matching the result of unparseable
		/// text.
		/// </summary>
		public IList<Palette> ReadFromString(string fileContent, PaletteTypes paletteType)
		{
			if (fileContent == null)
				return null;
			using (CxF cxfDoc = new CxF())
			{
				// The length passed is the string's character count, converted to the unsigned
				// size the binding expects.
				var resultCode = cxfDoc.unmarshal(fileContent, Convert.ToUInt32(fileContent.Length));
				// Only the parse result decides null; errors raised while converting a parsed
				// document, such as a palette with no color sets, still propagate as exceptions.
				if (resultCode == elmx_error.LMX_ok)
					return ConvertFromCxfDoc(cxfDoc, paletteType);
				else
					return null;
			}
		}

		/// <summary>
		/// Holds the first warning formatted during the last conversion, or null if none occurred;
		/// later warnings are dropped by SetLastImportWarning.
		/// </summary>
		public string LastImportWarning { get; private set; }

		#endregion


		#region Exporting

		/// <summary>
		/// Returns an undisposed document that the caller owns and must dispose; WritePaletteToFile
		/// and WritePaletteToString do so with using blocks.
		/// </summary>
		public CxF WritePaletteToCxfDoc(Palette palette, IPaletteExportSettings exportSettings)
		{
			// Building the CxF doc from scratch
			CxF cxfDoc = CreateStandardCxfDoc();

			ConvertPaletteAndColorsToCxf(palette, cxfDoc, exportSettings);

			// Validation runs only after every palette has been appended, so it covers the header
			// and all palettes together.
			AssertObjectIsValid(cxfDoc.is_occurs_ok());

			return cxfDoc;
		}


		private void ConvertPaletteAndColorsToCxf(Palette palette, CxF cxfDoc, IPaletteExportSettings convertSettings)
		{
			// With Both, the document gets two CxF palettes built from the same Palette: first the
			// original values, then the bridged ones.
			if (convertSettings.ColorExportType == ColorExportTypes.Both)
			{
				// The same cloned settings object serves both passes; only ColorExportType differs
				// between them.
				IPaletteExportSettings retainOriginalsSettings = convertSettings.Clone();
				retainOriginalsSettings.ColorExportType = ColorExportTypes.Original;
				ConvertPaletteAndColorsToCxf(cxfDoc, palette, retainOriginalsSettings, palette.Name);
				retainOriginalsSettings.ColorExportType = ColorExportTypes.Bridged;
				// A palette named "Spring" produces a second CxF palette named "Spring (Current
				// Bridge Values)".
				ConvertPaletteAndColorsToCxf(cxfDoc, palette, retainOriginalsSettings, String.Format(BridgePaletteNameFormat, palette.Name));
			}
			else
			{
				ConvertPaletteAndColorsToCxf(cxfDoc, palette, convertSettings, palette.Name);
			}
		}

		private void ConvertPaletteAndColorsToCxf(CxF cxfDoc, Palette palette, IPaletteExportSettings convertSettings, string paletteNameToSet)
		{
			// append_Palette adds an empty palette at the end, and back_Palette returns that same
			// new element to be filled.
			AssertNoLmxError(cxfDoc.append_Palette());
			PaletteType cxfPalette = cxfDoc.back_Palette();

			// The palette header has to be written before the colors, because
			// ConvertColorsToCxfColors copies the palette's first change-history entry into the
			// color set.
			ConvertPaletteToCxfPalette(palette, cxfPalette, paletteNameToSet);

			// Get the colors in the original order, NOT in the user's sort order.
			IList<Color> colors = palette.Colors.Cast<Color>().ToList();

			// The colors are passed in stored order, so the file order does not follow any
			// on-screen sort.
			ConvertColorsToCxfColors(colors, cxfPalette, convertSettings);

			AssertObjectIsValid(cxfPalette.is_occurs_ok());
		}

		public virtual string WritePaletteToFile(Palette palette, string filePath)
		{
			// Files written through this overload keep all original color values, using the
			// settings from CreateRetainAllOriginalColors.
			IPaletteExportSettings convertSettings = _paletteExportSettingsFactory.CreateRetainAllOriginalColors();
			return WritePaletteToFile(palette, filePath, convertSettings);
		}

		public virtual string WritePaletteToFile(Palette palette, string filePath, IPaletteExportSettings exportSettings)
		{
			// The returned path is the converted one, which can differ from the argument.
			string validFilePath = _filePathChecker.ConvertToValidOutputCxfFilePath(filePath);

			// Write palette to a CxF file
			using (CxF cxfDoc = WritePaletteToCxfDoc(palette, exportSettings))
			{
				// The document is disposed as the using block exits, whether or not the write
				// fails.
				var resultCode = cxfDoc.writeFile(validFilePath);
				AssertNoLmxError(resultCode);
			}

			return validFilePath;
		}

		public string WritePaletteToString(Palette palette, IPaletteExportSettings convertSettings)
		{
			using (CxF cxfDoc = WritePaletteToCxfDoc(palette, convertSettings))
			{
				// Serialises the whole document, header included, and returns its XML text.
				var output = cxfDoc.writeString();
				return output.getXmlDocument();
			}
		}

		/// <summary>
		/// Overwrites the file it reads.
		/// </summary>
		public string UpdateFileWithBridgePaletteNames(string filePath, string[] bridgePaletteNames)
		{
			return UpdateFileWithBridgePaletteNames(filePath, bridgePaletteNames, filePath);
		}

		/// <summary>
		/// The input path is loaded as given; only the output path goes through the file path
		/// checker.
		/// </summary>
		public string UpdateFileWithBridgePaletteNames(string inputFilePath, string[] bridgePaletteNames, string outputFilePath)
		{
			string validFilePath = _filePathChecker.ConvertToValidOutputCxfFilePath(outputFilePath);

			// Read palettee from a CxF file
			using (CxF cxfDoc = new CxF())
			{
				var resultCode = cxfDoc.loadFile(inputFilePath);
				AssertNoLmxError(resultCode);

				// An input file with no palettes returns null without writing anything.
				if (cxfDoc.size_Palette() == 0)
					return null;

				// Only the first palette gets the new names; any further palettes are written back
				// unchanged.
				PaletteType cxfPalette = cxfDoc.get_Palette(0);

				// Remove any existing bridgepalettes custom attribute.
				for (var i = cxfPalette.size_CustomAttribute() - 1; i >= 0 && i < cxfPalette.size_CustomAttribute(); i--)
				{
					// This compares the name exactly, with case, unlike import, which lowercases
					// both sides. The loop runs backward from the last attribute, deletes the
					// first match it meets and stops, so at most one existing attribute is
					// removed.
					if (cxfPalette.get_CustomAttribute(i).Name == CustomPaletteAttributes.BridgePalettes)
					{
						cxfPalette.delete_CustomAttribute(i);
						break;
					}
				}

				// Appended after the removal so the palette ends up with a single current
				// bridgepalettes attribute; a null array removes the old one and adds nothing.
				AppendBridgePaletteNamesAttribute(cxfPalette, bridgePaletteNames);

				// Writes the document to the output path, so the input file is left untouched when
				// the two paths differ.
				resultCode = cxfDoc.writeFile(validFilePath);
				AssertNoLmxError(resultCode);
			}

			return validFilePath;
		}

		#endregion

		#endregion


		#region Convert a CxF doc into a Palette

		/// <summary>
		/// Builds one Palette for each CxF palette, in document order. Any failure in a palette's
		/// attributes or colors aborts the whole call.
		/// </summary>
		protected IList<Palette> ConvertFromCxfDoc(CxF cxfDoc, PaletteTypes paletteType)
		{
			// Cleared first so warnings from a previous import are not reported for this one.
			ResetLastImportWarning();

			// A document without palettes is an error, not an empty result.
			if (cxfDoc.size_Palette() == 0)
				throw new ApplicationException(Resources.CxF_Error_No_Palettes);

			List<Palette> returnPalettes = new List<Palette>();

			for (uint paletteIndex = 0; paletteIndex < cxfDoc.size_Palette(); paletteIndex++)
			{
				PaletteType cxfPalette = cxfDoc.get_Palette(paletteIndex);

				// The palette is created from the CxF palette name with no origin set; its other
				// properties come from the steps below.
				Palette palette = (Palette)_paletteFactory.Create(cxfPalette.PaletteName, PaletteOrigins.NotSet, paletteType);

				// Runs on the freshly named palette, before any attribute or color is read.
				_shortNameCleaner.CleanShortName(palette);

				// The palette is listed before it is filled; if a later step throws, the exception
				// propagates and no list is returned.
				returnPalettes.Add(palette);

				// Sets the id, the dates and the column and flag properties. Colors are converted
				// afterwards from the same CxF palette.
				ConvertCxfPaletteToPalette(cxfPalette, palette);

				// Loop through each ColorSet and then each Color.
				ConvertCxfColorsToColors(cxfPalette, palette);
			}

			return returnPalettes;
		}

		/// <summary>
		/// Clearing to null lets SetLastImportWarning record the first warning of the next
		/// conversion.
		/// </summary>
		protected void ResetLastImportWarning()
		{
			LastImportWarning = null;
		}

		private DateTime GetChangeHistoryDateByIndex(PaletteType cxfPalette, uint index)
		{
			uint changeHistorySize = cxfPalette.size_ChangeHistory();
			// Returns the entry at the index when it exists, and otherwise the current time. For
			// example, a palette with one history entry has that entry as its created date, but
			// index 1 gives DateTime.Now as the modified date.
			return  (changeHistorySize >= index + 1) ? _cultureConverter.ToDateTime(cxfPalette.get_ChangeHistory(index).as_string) : DateTime.Now;
		}

		private void ConvertCxfPaletteToPalette(PaletteType cxfPalette, Palette palette)
		{
			// A missing, blank or already-used id is replaced, so the imported palette never
			// collides with one in the palette dictionary.
			palette.ObjectId = GetUniqueCxfPaletteId(cxfPalette.isset_UniqueID(), cxfPalette.UniqueID);
			
			// Get Create/Edit dates from the CxFPalette
			// Mandatory metadata will give us this.
			// ! Not supporting edits from CxF (No edits allowed from Bridge)
			palette.CreatedDate = GetChangeHistoryDateByIndex(cxfPalette, 0);
			// Index 1 is the modified date because export writes the created date first and the
			// modified date second.
			palette.ModifiedDate = GetChangeHistoryDateByIndex(cxfPalette, 1);

			// The two flags record which column attributes appeared, for the fallback after the
			// loop.
			bool isCurrentColumnSet = false;
			bool isMinColSet = false;

			// Get Our custom metadata from the CxFPalette
			for (uint customAttribIndex = 0; customAttribIndex < cxfPalette.size_CustomAttribute(); customAttribIndex++)
			{
				CustomAttributeType cxfCustomAttribute = cxfPalette.get_CustomAttribute(customAttribIndex);

				// Both the incoming name and each constant are lowercased, so "MinCols" and
				// "mincols" both match, and so do "IsSortable" and "issortable".
				string attributeName = cxfCustomAttribute.Name.ToLower();
				// The integer value is read for every attribute; string-valued attributes read
				// StringValue in their own branch instead.
				int intAttribValue = cxfCustomAttribute.ValueChoice.IntegerValue;

				if (attributeName == CustomPaletteAttributes.IsSynched.ToLower())
				{
					// Any non-zero integer counts as true; export writes 1 for true.
					palette.IsSynchronized = Convert.ToBoolean(intAttribValue);
				}
				else if (attributeName == CustomPaletteAttributes.MinColumns.ToLower())
				{
					palette.MinColumns = intAttribValue;
					// Remembers that MinColumns was present, for the fallback after the loop.
					isMinColSet = true;
				}
				else if (attributeName == CustomPaletteAttributes.MaxColumns.ToLower())
				{
					palette.MaxColumns = intAttribValue;
				}
				else if (attributeName == CustomPaletteAttributes.ColumnStepSize.ToLower())
				{
					palette.ColumnStepSize = intAttribValue;
				}
				else if (attributeName == CustomPaletteAttributes.CurrentColumns.ToLower())
				{
					palette.Columns = intAttribValue;
					// Remembers that an explicit current column count was present, so the
					// MinColumns fallback will not apply.
					isCurrentColumnSet = true;
				}
				else if (attributeName == CustomPaletteAttributes.BridgePalettes.ToLower())
				{
					// Split on comma.
					var bridgePaletteNames = cxfCustomAttribute.ValueChoice.StringValue.Split(new[] { ',' });
					
					// Trim any whitespace around the palette names
					var trimmedBridgePaletteNames = new string[bridgePaletteNames.Length];
					for (int i = 0; i < bridgePaletteNames.Length; i++)
					{
						// Export joins names with ", ", so trimming restores them: "A, B" splits
						// into "A" and " B", which becomes {"A", "B"}.
						trimmedBridgePaletteNames[i] = bridgePaletteNames[i].Trim();
					}

					palette.BridgePaletteNames = trimmedBridgePaletteNames;
				}
				else if (attributeName == CustomPaletteAttributes.IsSortable.ToLower())
				{
					palette.IsSortable = Convert.ToBoolean(intAttribValue);
				}
				else if (attributeName == CustomPaletteAttributes.Description.ToLower())
				{
					// Description, CustomerName and CustomerNotes take the string value as stored,
					// with no trimming.
					palette.Description = cxfCustomAttribute.ValueChoice.StringValue;
				}
				else if (attributeName == CustomPaletteAttributes.CustomerName.ToLower())
				{
					palette.CustomerName = cxfCustomAttribute.ValueChoice.StringValue;
				}
				else if (attributeName == CustomPaletteAttributes.CustomerNotes.ToLower())
				{
					palette.CustomerNotes = cxfCustomAttribute.ValueChoice.StringValue;
				}
				// We don't support attributes here we don't need.
				// Palette level swatches are not supported.
			}

			// Without curcols, a MinColumns above 1 sets Columns: mincols 4 gives 4 columns, while
			// mincols 1 or no mincols leaves Columns as the factory set it.
			if (!isCurrentColumnSet) // Use MinColumns if Columns isn't set.
				if (isMinColSet && palette.MinColumns > 1)
					palette.Columns = palette.MinColumns;
		}

		/// <summary>
		/// A missing, null or blank id gets a fresh generated id. A supplied id is kept unless the
		/// palette dictionary already has it, in which case new ids are generated until one is
		/// free.
		/// </summary>
		private string GetUniqueCxfPaletteId(bool hasPaletteId, string cxfPaletteId)
		{
			// If we don't have a paletteid or, this id exists already in our palettedictioary
			// we need to generate a new unique id and use it.
			if ((false == hasPaletteId) || (null == cxfPaletteId) || (0 == cxfPaletteId.Trim().Length))
				return IdGenerator.GenerateNewId();
			while (_paletteDictionary.ContainsPalette(cxfPaletteId))
				cxfPaletteId = IdGenerator.GenerateNewId();
			return cxfPaletteId;
		}

		private void ConvertCxfColorsToColors(PaletteType cxfPalette, Palette palette)
		{
			// A palette with no color sets makes the whole import fail.
			if (cxfPalette.size_ColorSet() == 0)
				throw new ApplicationException(Resources.CxF_Error_No_ColorSets);

			// Loop through each color set
			for (uint colorSetIndex = 0; colorSetIndex < cxfPalette.size_ColorSet(); colorSetIndex++)
			{
				ColorSetType cxfColorSet = cxfPalette.get_ColorSet(colorSetIndex);

				// These flags start from the set-level specification and are passed by reference
				// into each color's check, so once a specification is found anywhere in the set,
				// the flag stays true.
				bool colorSpecFoundTristimulusInSet, colorSpecFoundSpectralInSet;
				ColorSpaceSpecificationSpectrumTristimulusType tristimulusSpecToUseForColor;
				CheckColorSpecInSet(cxfColorSet, out colorSpecFoundTristimulusInSet, out colorSpecFoundSpectralInSet, out tristimulusSpecToUseForColor);

				// Loop through each color, and create it.
				for (uint colorIndex = 0; colorIndex < cxfColorSet.size_Color(); colorIndex++)
				{
					ColorType cxfColor = cxfColorSet.get_Color(colorIndex);
					// Starts from the set's tristimulus specification and returns a per-color one
					// when the color carries a non-nil Lab or LCh specification, so Lab and LCh
					// illuminants can differ from color to color.
					var tempTristimulusSpec = CheckColorSpecInColor(cxfColor, ref colorSpecFoundTristimulusInSet, ref colorSpecFoundSpectralInSet, tristimulusSpecToUseForColor);

					// Each CxF color becomes a new Color, and the values read below are added to
					// its value dictionary.
					Color color = new Color();
					IColorValueDictionary colorValues = color.ColorValues;

					// Loop to find different colorspaces for each available type.
					//   Get each color space into appropriate internal colorspace model objects
					for (uint cxfWorkingColorSpaceIndex = 0; cxfWorkingColorSpaceIndex < cxfColor.size_ColorSpace(); cxfWorkingColorSpaceIndex++)
					{
						sg_ColorSpace cxfWorkingColorSpace = cxfColor.get_ColorSpace(cxfWorkingColorSpaceIndex);

						ColorValue colorValue = null;

						// Each colorspace gives at most one value; Lab and LCh take their
						// illuminant from the tristimulus specification picked for this color.
						switch (cxfWorkingColorSpace.getchosen())
						{
							case sg_ColorSpace.elmx_chosen.ID_colorspacelab:
								colorValue = CreateColorValueFromLab(cxfWorkingColorSpace, tempTristimulusSpec);
								break;
							case sg_ColorSpace.elmx_chosen.ID_colorspacelch:
								colorValue = CreateColorValueFromLch(cxfWorkingColorSpace, tempTristimulusSpec);
								break;
							case sg_ColorSpace.elmx_chosen.ID_colorspacecmyk:
								colorValue = CreateColorValueFromCmyk(cxfWorkingColorSpace);
								break;
							case sg_ColorSpace.elmx_chosen.ID_colorspacegeneric:
								colorValue = CreateColorValueFromHtml(cxfWorkingColorSpace);
								break;
							case sg_ColorSpace.elmx_chosen.ID_colorspacemunsell:
								colorValue = CreateColorValueFromMunsell(cxfWorkingColorSpace);
								break;
							case sg_ColorSpace.elmx_chosen.ID_colorspacergb:
								colorValue = CreateColorValueFromRgb(cxfWorkingColorSpace);
								break;
							case sg_ColorSpace.elmx_chosen.ID_colorspacespectral:
								colorValue = CreateColorValueFromSpectral(cxfWorkingColorSpace);
								break;
							case sg_ColorSpace.elmx_chosen.ID_colorspacesrgb:
								colorValue = CreateColorValueFromSrgb(cxfWorkingColorSpace);
								break;
							// Colorspaces without a case here are skipped, including AdobeRGB,
							// which the export side can write.
							default:
								// Unsupported CxF colorspace, we use only some colorspaces.
								break;
						}

						// Null means the colorspace was present but unreadable, such as a generic
						// colorspace that is not HTML, so it is simply not added.
						if (colorValue != null)
							colorValues.Add(colorValue);
					}

					// The color must end up with at least one value the dictionary reports as Lab,
					// LCh, spectral or sRGB; otherwise the import fails and names the color.
					if (!colorValues.HasLab &&
						!colorValues.HasLch &&
						!colorValues.HasSpectral &&
						!colorValues.HasSrgb)
					{
						throw new ApplicationException(String.Format(Resources.CxF_Error_No_Valid_Colorspace, cxfColor.ColorName));
					}

					// Name, metadata, tags, category, uniqueid, metadata, category
					SetColorStringBasedFields(palette, color, cxfColor);

					// The color is added only after its id has been made unique, so
					// SetUniqueColorId compares against earlier colors only.
					palette.Colors.Add(color);
				}

				// Checked after all of the set's colors have been added: the set fails unless some
				// tristimulus or spectral specification was found at set level or on any of its
				// colors.
				if (!colorSpecFoundTristimulusInSet &&
					!colorSpecFoundSpectralInSet)
				{
					throw new ApplicationException(Resources.CxF_Error_No_Valid_Specification);
				}
			}
		}

		private ColorValueSpectral CreateColorValueFromSpectral(sg_ColorSpace cxfColorSpace)
		{
			ColorSpaceSpectralType cxfSpectral = cxfColorSpace.ColorSpaceSpectral;

			// Reflectances are copied in document order, and the wavelength of each point is not
			// checked.
			uint reflectancePointCount = cxfSpectral.size_ReflectancePoint();

			var reflectances = new List<double>();

			for (uint pointIndex = 0; pointIndex < reflectancePointCount; pointIndex++)
			{
				var refPoint = cxfSpectral.get_ReflectancePoint(pointIndex);

				var newRefPoint = refPoint.ReflectancePointType;
				reflectances.Add(newRefPoint);
			}

			// Only the first point's wavelength is passed on; the wavelengths of later points are
			// not read.
			int firstWavelength = (int)cxfSpectral.get_ReflectancePoint(0).Wavelength;

			// Spectral values always use the default spectral color specification, whatever the
			// file's spectral specification says.
			var color = (ColorValueSpectral)_colorValueFactory.CreateSpectral(ColorValueGenerated.No, ColorSpecListModel.DefaultSpectralColorSpec, reflectances.ToArray(), firstWavelength);
			return color;
		}

		private ColorValueLab CreateColorValueFromLab(sg_ColorSpace cxfColorSpace, ColorSpaceSpecificationSpectrumTristimulusType tristimulusSpecToUseForColor)
		{
			ColorSpaceCIELabType cxfLab = cxfColorSpace.ColorSpaceCIELab;

			IlluminantColor illuminantColor = GetIlluminantFromSpec(tristimulusSpecToUseForColor);

			// L, a and b are passed through unchanged; only the illuminant depends on the
			// specification.
			var color = (ColorValueLab)_colorValueFactory.CreateLab(ColorValueGenerated.No, illuminantColor, cxfLab.L, cxfLab.A, cxfLab.B);
			return color;
		}

		private ColorValueLch CreateColorValueFromLch(sg_ColorSpace cxfColorSpace, ColorSpaceSpecificationSpectrumTristimulusType tristimulusSpecToUseForColor)
		{
			ColorSpaceCIELChType cxfLch = cxfColorSpace.ColorSpaceCIELCh;

			IlluminantColor illuminantColor = GetIlluminantFromSpec(tristimulusSpecToUseForColor);

			// L, C and h are passed through unchanged, with the same illuminant choice as Lab.
			var color = (ColorValueLch)_colorValueFactory.CreateLch(ColorValueGenerated.No, illuminantColor, cxfLch.L, cxfLch.C, cxfLch.H);
			return color;
		}

		private ColorValueCmyk CreateColorValueFromCmyk(sg_ColorSpace cxfColorSpace)
		{
			ColorSpaceCMYKType cxfCmyk = cxfColorSpace.ColorSpaceCMYK;

			// Convert.ToByte rounds to the nearest whole number, with ties going to even, and
			// throws for values outside 0–255. So 12.5 becomes 12, and 300 makes the import fail.
			var color = (ColorValueCmyk)_colorValueFactory.CreateCmyk(ColorValueGenerated.No, ColorSpecListModel.DefaultCmykColorSpec, Convert.ToByte(cxfCmyk.Cyan), Convert.ToByte(cxfCmyk.Magenta), Convert.ToByte(cxfCmyk.Yellow), Convert.ToByte(cxfCmyk.Black));
			return color;
		}

		private ColorValueRgb CreateColorValueFromRgb(sg_ColorSpace cxfColorSpace)
		{
			ColorSpaceRGBType cxfRgb = cxfColorSpace.ColorSpaceRGB;

			// The unit-range channels are scaled to bytes, so 0.5 becomes 127.5, which rounds to
			// 128. Plain RGB is stored through CreateSrgb, just like sRGB.
			var color = (ColorValueRgb)_colorValueFactory.CreateSrgb(ColorValueGenerated.No, Convert.ToByte(cxfRgb.Red * 255.0), Convert.ToByte(cxfRgb.Green * 255.0), Convert.ToByte(cxfRgb.Blue * 255.0));
			return color;
		}

		private ColorValueRgb CreateColorValueFromSrgb(sg_ColorSpace cxfColorSpace)
		{
			ColorSpaceSRGBType cxfSrgb = cxfColorSpace.ColorSpaceSRGB;

			// Same scaling as RGB, so a ColorSpaceRGB and a ColorSpaceSRGB with equal channels
			// give equal values.
			var color = (ColorValueRgb)_colorValueFactory.CreateSrgb(ColorValueGenerated.No, Convert.ToByte(cxfSrgb.Red * 255.0), Convert.ToByte(cxfSrgb.Green * 255.0), Convert.ToByte(cxfSrgb.Blue * 255.0));
			return color;
		}

		private ColorValueHtml CreateColorValueFromHtml(sg_ColorSpace cxfColorSpace)
		{
			ColorSpaceGenericType cxfGeneric = cxfColorSpace.ColorSpaceGeneric;

			// If this is an HTML colorspace
			string cxfHtml = ColorSpaces.Html.ToString().ToUpper();
			// Only a generic colorspace named "HTML" whose first axis is also named "HTML" is
			// read; this is exactly the form ConvertColorValueHtml writes.
			if (cxfGeneric.Name == cxfHtml &&
				cxfGeneric.size_Axis() > 0 &&
				cxfGeneric.get_Axis(0).AxisName == cxfHtml)
			{
				AxisType cxfAxis = cxfGeneric.get_Axis(0);

				// The axis string is handed over as is, with the default D50 color specification.
				var color = (ColorValueHtml)_colorValueFactory.CreateHtml(ColorValueGenerated.No, ColorSpecListModel.DefaultD50ColorSpec, cxfAxis.AxisValueChoice.AxisStringValue);
				return color;
			}

			// We don't support the value.  Skip this colorspace.
			return null;
		}

		private ColorValueMunsell CreateColorValueFromMunsell(sg_ColorSpace cxfColorSpace)
		{
			ColorSpaceMunsellType cxfMunsell = cxfColorSpace.ColorSpaceMunsell;
			double hue;
			string family;
			double value;
			double chroma;
			// The whole Munsell name string is split by the parser into hue, family, value and
			// chroma.
			_munsellValueParser.Parse(cxfMunsell.ColorName, out hue, out family, out value, out chroma);
			var color = (ColorValueMunsell)_colorValueFactory.CreateMunsell(ColorValueGenerated.No, ColorSpecListModel.DefaultD50ColorSpec, hue, family, value, chroma);
			return color;
		}

		private IlluminantColor GetIlluminantFromSpec(ColorSpaceSpecificationSpectrumTristimulusType labSpecToUseForColor)
		{
			// D50 is the fallback whenever the specification is missing or names an illuminant
			// that cannot be resolved.
			IlluminantColor defaultIlluminant = IlluminantStateTracker.DefaultD50Illuminant;

			// Null arrives when neither the color set nor the color carried a Lab or LCh
			// specification.
			if (labSpecToUseForColor == null)
				return defaultIlluminant;

			// Illuminant type
			Illuminant cxfIlluminant = labSpecToUseForColor.IlluminationOptions.Illuminant;
			Illuminant.Eenum_Illuminant illuminantEnum = cxfIlluminant.getenum_Illuminant();
			IlluminantTypes illuminantType = GetIlluminantType(illuminantEnum);

			// Observer
			ColorSpaceSpecificationSpectrumTristimulusType.Eenum_FieldOfView fieldOfView = labSpecToUseForColor.getenum_FieldOfView();
			ObserverTypes observerType = GetObserver(fieldOfView);

			IlluminantColor illuminantColor = null;
			// A custom illuminant is looked up by a key made from its CustomName. If it is not
			// known, a warning is recorded and D50 is used.
			if (illuminantType == IlluminantTypes.Spectral)
			{
				string customName = cxfIlluminant.CustomName;
				string illumKey = _illuminantColorKeyProvider.GenerateSpectralIlluminantKey(customName);
				if (_illuminantStateTracker.ContainsIlluminant(illumKey))
					illuminantColor = _illuminantStateTracker[illumKey];
				else
					SetLastImportWarning(Resources.CxF_Warning_Illuminant_Not_Found, customName);
			}
			else
			{
				// Standard illuminants are looked up by type and observer; a null result also
				// falls back to D50.
				illuminantColor = _illuminantStateTracker.FindIlluminant(illuminantType, observerType);
			}

			return illuminantColor ?? defaultIlluminant;
		}

		/// <summary>
		/// Only A, D50, D65, F2 and custom are recognised here, although GetCxfIlluminantType
		/// writes more. For example, an exported D55 reads back as NotSet and triggers the
		/// wrong-illuminant warning.
		/// </summary>
		private static IlluminantTypes GetIlluminantType(Illuminant.Eenum_Illuminant cxfIlluminant)
		{
			switch (cxfIlluminant)
			{
				case Illuminant.Eenum_Illuminant.ID_illuminanta:
					return IlluminantTypes.A;
				case Illuminant.Eenum_Illuminant.ID_illuminantd50:
					return IlluminantTypes.D50;
				case Illuminant.Eenum_Illuminant.ID_illuminantd65:
					return IlluminantTypes.D65;
				case Illuminant.Eenum_Illuminant.ID_illuminantf2CWF2cool:
					return IlluminantTypes.F2;
				case Illuminant.Eenum_Illuminant.ID_illuminantcustom:
					return IlluminantTypes.Spectral;
				default:
					return IlluminantTypes.NotSet;
			}
		}

		/// <summary>
		/// Anything other than 2° or 10° becomes NotSet, which CheckColorSpecTristimulus reports as
		/// a warning.
		/// </summary>
		private static ObserverTypes GetObserver(ColorSpaceSpecificationSpectrumTristimulusType.Eenum_FieldOfView cxfObserver)
		{
			switch (cxfObserver)
			{
				case ColorSpaceSpecificationSpectrumTristimulusType.Eenum_FieldOfView.ID_fov2:
					return ObserverTypes.Two;
				case ColorSpaceSpecificationSpectrumTristimulusType.Eenum_FieldOfView.ID_fov10:
					return ObserverTypes.Ten;
				default:
					return ObserverTypes.NotSet;
			}
		}

		private void CheckColorSpecInSet(ColorSetType colorSet, out bool colorSpecFoundTristimulus, out bool colorSpecFoundSpectral, out ColorSpaceSpecificationSpectrumTristimulusType colorSpaceSpecTristimulus)
		{
			// The outputs start as "nothing found" because a set need not carry a collection
			// specification at all.
			colorSpecFoundTristimulus = false;
			colorSpecFoundSpectral = false;
			colorSpaceSpecTristimulus = null;

			if (colorSet.isset_CollectionColorSpaceSpecification())
			{
				CollectionColorSpaceSpecificationType cxfCollectionSpec = colorSet.CollectionColorSpaceSpecification;

				if (cxfCollectionSpec.isset_ColorSpaceSpecificationSpectrumTristimulus())
				{
					colorSpaceSpecTristimulus = cxfCollectionSpec.ColorSpaceSpecificationSpectrumTristimulus;
					// The set's tristimulus specification is validated for warnings and also kept
					// as the default for the Lab and LCh values of every color in the set.
					CheckColorSpecTristimulus(colorSpaceSpecTristimulus);
					colorSpecFoundTristimulus = true;
				}

				if (cxfCollectionSpec.isset_ColorSpaceSpecificationSpectrumSpectral())
				{
					ColorSpaceSpecificationSpectrumSpectralType cxfColorSpecSpectral = cxfCollectionSpec.ColorSpaceSpecificationSpectrumSpectral;
					// The spectral specification is only checked for warnings; the spectral values
					// do not use it.
					CheckColorSpecSpectral(cxfColorSpecSpectral);
					colorSpecFoundSpectral = true;
				}
			}
		}

		private ColorSpaceSpecificationSpectrumTristimulusType CheckColorSpecInColor(ColorType cxfColor, ref bool colorSpecFoundTristimulus, ref bool colorSpecFoundSpectral, ColorSpaceSpecificationSpectrumTristimulusType colorSpaceSpecTristimulusSet)
		{
			// Falls back to the set-level specification, which may itself be null.
			var colorSpecTristimulusToUseForColor = colorSpaceSpecTristimulusSet;

			for (uint colorSpaceIndex = 0; colorSpaceIndex < cxfColor.size_ColorSpace(); colorSpaceIndex++)
			{
				var colorSpace = cxfColor.get_ColorSpace(colorSpaceIndex);
				ColorSpaceSpecificationSpectrumTristimulus colorSpecTristimulus;
				switch (colorSpace.getchosen())
				{
					case sg_ColorSpace.elmx_chosen.ID_colorspacelab:
					case sg_ColorSpace.elmx_chosen.ID_colorspacelch:
						colorSpecTristimulus = colorSpace.getchosen() == sg_ColorSpace.elmx_chosen.ID_colorspacelch
							? colorSpace.ColorSpaceCIELCh.ColorSpaceSpecificationSpectrumTristimulus
							: colorSpace.ColorSpaceCIELab.ColorSpaceSpecificationSpectrumTristimulus;
						// Nil specifications are skipped. Export writes every colorspace with a
						// nil specification, so files written here rely on the set-level
						// specification.
						if (colorSpecTristimulus.isnil_ColorSpaceSpecificationSpectrumTristimulus())
							continue;
						CheckColorSpecTristimulus(colorSpecTristimulus);
						colorSpecFoundTristimulus = true;
						// When a color has several Lab or LCh colorspaces, the last one with a
						// non-nil specification decides the illuminant for all of them.
						colorSpecTristimulusToUseForColor = colorSpecTristimulus;
						break;
					case sg_ColorSpace.elmx_chosen.ID_colorspacespectral:
						var colorSpecSpectral = colorSpace.ColorSpaceSpectral.ColorSpaceSpecificationSpectrumSpectral;
						// A nil spectral specification neither sets the flag nor produces
						// warnings.
						if (colorSpecSpectral.isnil_ColorSpaceSpecificationSpectrumSpectral())
							continue;
						CheckColorSpecSpectral(colorSpecSpectral);
						colorSpecFoundSpectral = true;
						break;
				}
			}

			return colorSpecTristimulusToUseForColor;
		}

		private void CheckColorSpecTristimulus(ColorSpaceSpecificationSpectrumTristimulusType colorSpec)
		{
			// The device checks shared with spectral specifications run first, so their warning
			// wins when several problems exist.
			CheckColorSpecSpectrum(colorSpec);

			var illumEnum = colorSpec.IlluminationOptions.Illuminant.getenum_Illuminant();
			// Any illuminant outside the set GetIlluminantType recognises is reported by its CxF
			// enum name.
			if (GetIlluminantType(illumEnum) == IlluminantTypes.NotSet)
				SetLastImportWarning(Resources.CxF_Warning_Wrong_Illuminant, illumEnum.ToString());

			var fovEnum = colorSpec.getenum_FieldOfView();
			if (GetObserver(fovEnum) == ObserverTypes.NotSet)
				SetLastImportWarning(Resources.CxF_Warning_Wrong_FoV, fovEnum.ToString());
		}

		/// <summary>
		/// Only the first warning is kept. If the filter warning is set first, a later angle
		/// warning is dropped and LastImportWarning still holds the filter text.
		/// </summary>
		private void SetLastImportWarning(string errorFormatString, string errorParameter)
		{
			if (LastImportWarning == null)
				LastImportWarning = String.Format(errorFormatString, errorParameter);
		}

		/// <summary>
		/// Export writes this same angle, so the converter's own spectral specifications pass the
		/// check below.
		/// </summary>
		private static readonly double DefaultGeometryAngle = 45.0;
		private void CheckColorSpecSpectral(ColorSpaceSpecificationSpectrumSpectralType colorSpec)
		{
			CheckColorSpecSpectrum(colorSpec);

			// The message is formatted with the expected angle, not with the value found in the
			// file.
			if (colorSpec.GeometryChoice.Angle != DefaultGeometryAngle)
				SetLastImportWarning(Resources.CxF_Warning_Wrong_Geometry_Angle, DefaultGeometryAngle.ToString());
		}

		/// <summary>
		/// The filter, polarization and spectrum type below are both the values export writes and
		/// the values import checks against.
		/// </summary>
		private static readonly DeviceFilterType.Eenum_DeviceFilterType DefaultDeviceFilter = DeviceFilterType.Eenum_DeviceFilterType.ID_uv0Filteroff;
		private const bool DefaultDevicePolarization = false;
		private static readonly SpectrumType.Eenum_SpectrumType DefaultDeviceSpectrumType = SpectrumType.Eenum_SpectrumType.ID_reflectance;
		private void CheckColorSpecSpectrum(ColorSpaceSpecificationSpectrumType colorSpec)
		{
			// The specification is cast to its base type to reach the device filter and
			// polarization fields.
			var deviceFilter = ((ColorSpaceSpecificationType)colorSpec).DeviceFilter.getenum_DeviceFilterType();
			if (deviceFilter != DefaultDeviceFilter)
				SetLastImportWarning(Resources.CxF_Warning_Wrong_Device_Filter_Type, DefaultDeviceFilter.ToString());

			// Only polarization that is switched on triggers a warning.
			var devicePol = (bool)((ColorSpaceSpecificationType)colorSpec).DevicePolarization.DevicePolarization;
			if (devicePol)
				SetLastImportWarning(Resources.CxF_Warning_Wrong_Device_Polarization, DefaultDevicePolarization.ToString());

			var spectrumType = colorSpec.Spectrum.getenum_SpectrumType();
			// Anything other than reflectance is reported, formatted with the expected type.
			if (spectrumType != DefaultDeviceSpectrumType)
				SetLastImportWarning(Resources.CxF_Warning_Wrong_Spectrum_Type, DefaultDeviceSpectrumType.ToString());
		}

		private void SetColorStringBasedFields(Palette palette, Color color, ColorType cxfColor)
		{
			// Name (look for short name inside full name (override existing short name))
			color.SetTextFieldsFromCentroid();
			// The name step runs after the fields are set from the centroid, so a CxF name
			// replaces those centroid-based text fields.
			ProcessColorName(color, cxfColor);

			// UniqueId
			SetUniqueColorId(palette, color, cxfColor.UniqueID);

			// Just get these custom attributes
			bool isCategorySet = false;
			// Only category and tags are read at color level; any other attribute is ignored.
			for (uint customAttribIndex = 0; customAttribIndex < cxfColor.size_CustomAttribute(); customAttribIndex++)
			{
				CustomAttributeType cxfCustomAttribute = cxfColor.get_CustomAttribute(customAttribIndex);
				string attributeValue = cxfCustomAttribute.ValueChoice.StringValue;

				// See http://msdn.microsoft.com/library/12a0hysw(v=vs.80).aspx
				switch (cxfCustomAttribute.Name)
				{
					// Color attribute names are matched with case here, unlike palette attributes,
					// which are lowercased first.
					case CustomColorAttributes.Category:
						isCategorySet = true;
						color.Category = attributeValue;
						// The category is localised right after it is set, so the stored value may
						// differ from the file text.
						_colorNameLocalizer.LocalizeColorCategory(color);
						break;
					case CustomColorAttributes.Tags:
						color.Tags = attributeValue;
						break;
					// We don't support attributes here we don't need.
				}
			}

			var commentsValue = cxfColor.Comments;
			// Comments act as the category only when no category attribute was found, and the
			// comment text is not localised.
			if (!isCategorySet && !String.IsNullOrEmpty(commentsValue))
				color.Category = commentsValue;
		}

		private void ProcessColorName(Color color, ColorType cxfColor)
		{
			// Get ShortName (side effect: updates FullName and LongName)
			string cxfColorName = cxfColor.ColorName;
			// An empty or missing CxF name keeps the name derived from the centroid.
			if (!String.IsNullOrEmpty(cxfColorName))
			{
				color.Name = cxfColorName;
			}

			// Returns whether a short name was found in the name; the cleaner also updates the
			// color's name fields.
			var hasShortName = _shortNameCleaner.CleanShortName(color);

			// If no short name, get the name based upon the centroid (side effect: also updates FullName and LongName).
			// LocalizeColorName uses color object name to generate a localized version of named that was not localized when the
			// color was created via (see LocalizeColorCategory) or has been updated via the Name setter (see ProcessColorName).
			if (!hasShortName)
			{
				// Localisation runs only when no short name was found, so names carrying a short
				// name stay as imported.
				_colorNameLocalizer.LocalizeColorName(color);
			}
		}

		private static void SetUniqueColorId(Palette palette, NamedIdentifiedObjectBase color, string cxfColorId)
		{
			// A blank or missing id leaves the color with the ObjectId it got when it was
			// constructed.
			if (cxfColorId == null || cxfColorId.Trim().Length == 0)
			{
				return;
			}

			// Make sure it is unique
			var cxfColorIdCopy = cxfColorId;
			// The lambda reads the copy variable, which is updated together with the id, so each
			// pass tests the newest candidate against the colors already in the palette.
			while (palette.Colors.Count(eachColor => eachColor.ObjectId == cxfColorIdCopy) > 0)
			{
				cxfColorId = IdGenerator.GenerateNewId();
				cxfColorIdCopy = cxfColorId;
			}

			color.ObjectId = cxfColorId;
		}

		#endregion


		#region Convert a Palette into a CxF doc

		/// <summary>
		/// The values written here are the ones ConvertCxfPaletteToPalette reads back: id, name,
		/// change history and custom attributes.
		/// </summary>
		private static void ConvertPaletteToCxfPalette(Palette palette, PaletteType cxfPalette, string paletteNameToSet)
		{
			// The palette's own ObjectId is written even for the bridged palette, so both palettes
			// of a Both export share one UniqueID.
			AssertNoLmxError(cxfPalette.set_UniqueID(palette.ObjectId));
			AssertNoLmxError(cxfPalette.set_PaletteName(paletteNameToSet));

			// Created goes first and modified second, matching the indexes 0 and 1 read on import.
			AssertNoLmxError(cxfPalette.append_ChangeHistory(ConvertDotNetDate(palette.CreatedDate)));
			AssertNoLmxError(cxfPalette.append_ChangeHistory(ConvertDotNetDate(palette.ModifiedDate)));

			// Custom attributes
			if (palette.IsSynchronized)
				CreateAndAddAttribute(cxfPalette, CustomPaletteAttributes.IsSynched, palette.IsSynchronized);

			// The four column attributes are always written as integers, which import reads
			// through IntegerValue.
			CreateAndAddAttribute(cxfPalette, CustomPaletteAttributes.MinColumns, palette.MinColumns);
			CreateAndAddAttribute(cxfPalette, CustomPaletteAttributes.MaxColumns, palette.MaxColumns);
			CreateAndAddAttribute(cxfPalette, CustomPaletteAttributes.ColumnStepSize, palette.ColumnStepSize);
			CreateAndAddAttribute(cxfPalette, CustomPaletteAttributes.CurrentColumns, palette.Columns);
			// IsSortable is written only when false and synched only when true; import leaves a
			// property as the factory created it when its attribute is missing.
			if (!palette.IsSortable)
				CreateAndAddAttribute(cxfPalette, CustomPaletteAttributes.IsSortable, palette.IsSortable);
			if (!String.IsNullOrEmpty(palette.Description))
				CreateAndAddAttribute(cxfPalette, CustomPaletteAttributes.Description, palette.Description);
			if (!String.IsNullOrEmpty(palette.CustomerName))
				CreateAndAddAttribute(cxfPalette, CustomPaletteAttributes.CustomerName, palette.CustomerName);
			if (!String.IsNullOrEmpty(palette.CustomerNotes))
				CreateAndAddAttribute(cxfPalette, CustomPaletteAttributes.CustomerNotes, palette.CustomerNotes);

			// Adds the bridge names last; a null array adds nothing.
			AppendBridgePaletteNamesAttribute(cxfPalette, palette.BridgePaletteNames);
		}

		/// <summary>
		/// Wraps the string in a new value choice, validates it and attaches it to the attribute.
		/// </summary>
		private static void CreateAndAssignStringValue(CustomAttributeType customAttribute, string value)
		{
			CustomAttributeType_ValueChoice localValueChoice = new CustomAttributeType_ValueChoice();
			AssertNoLmxError(localValueChoice.set_StringValue(value));
			AssertObjectIsValid(localValueChoice.is_occurs_ok());
			customAttribute.assign_ValueChoice(localValueChoice);
			AssertObjectIsValid(customAttribute.is_occurs_ok());
		}

		/// <summary>
		/// Booleans are stored as integers, 1 for true and 0 for false, which Convert.ToBoolean
		/// reads back on import.
		/// </summary>
		protected static void CreateAndAddAttribute(PaletteType cxfPalette, string name, bool value)
		{
			CreateAndAddAttribute(cxfPalette, name, Convert.ToInt32(value));
		}

		/// <summary>
		/// Shares the append, back and set-name sequence with the other overloads; only the kind of
		/// value differs.
		/// </summary>
		protected static void CreateAndAddAttribute(PaletteType cxfPalette, string name, int value)
		{
			AssertNoLmxError(cxfPalette.append_CustomAttribute());
			CustomAttributeType localAttrib = cxfPalette.back_CustomAttribute();
			AssertNoLmxError(localAttrib.set_Name(name));
			CreateAndAssignStringValue(localAttrib, value);
		}

		/// <summary>
		/// Stores the value as IntegerValue, which is what import reads for the column and flag
		/// attributes.
		/// </summary>
		private static void CreateAndAssignStringValue(CustomAttributeType customAttribute, int value)
		{
			CustomAttributeType_ValueChoice localValueChoice = new CustomAttributeType_ValueChoice();
			AssertNoLmxError(localValueChoice.set_IntegerValue(value));
			AssertObjectIsValid(localValueChoice.is_occurs_ok());
			customAttribute.assign_ValueChoice(localValueChoice);
			AssertObjectIsValid(customAttribute.is_occurs_ok());
		}

		/// <summary>
		/// The date is written as text in the binding's date string form, as a string-valued
		/// attribute.
		/// </summary>
		protected static void CreateAndAddAttribute(PaletteType cxfPalette, string name, DateTime value)
		{
			CreateAndAddAttribute(cxfPalette, name, ConvertDotNetDate(value).as_string);
		}

		protected static void CreateAndAddAttribute(PaletteType cxfPalette, string name, string value)
		{
			AssertNoLmxError(cxfPalette.append_CustomAttribute());
			CustomAttributeType localAttrib = cxfPalette.back_CustomAttribute();
			AssertNoLmxError(localAttrib.set_Name(name));
			CreateAndAssignStringValue(localAttrib, value);
		}

		/// <summary>
		/// Stores a DoubleValue; ConvertCxfPaletteToPalette reads no attribute of this kind.
		/// </summary>
		protected static void CreateAndAddAttribute(PaletteType cxfPalette, string name, double value)
		{
			AssertNoLmxError(cxfPalette.append_CustomAttribute());
			CustomAttributeType localAttrib = cxfPalette.back_CustomAttribute();
			AssertNoLmxError(localAttrib.set_Name(name));
			CustomAttributeType_ValueChoice localValueChoice = new CustomAttributeType_ValueChoice();
			AssertNoLmxError(localValueChoice.set_DoubleValue(value));
			AssertObjectIsValid(localValueChoice.is_occurs_ok());
			localAttrib.assign_ValueChoice(localValueChoice);
			AssertObjectIsValid(localAttrib.is_occurs_ok());
		}

		/// <summary>
		/// Color-level attributes hold category and tags, which SetColorStringBasedFields reads
		/// back as strings.
		/// </summary>
		protected static void CreateAndAddAttribute(ColorType cxfColor, string name, string value)
		{
			AssertNoLmxError(cxfColor.append_CustomAttribute());
			CustomAttributeType localAttrib = cxfColor.back_CustomAttribute();
			AssertNoLmxError(localAttrib.set_Name(name));
			CreateAndAssignStringValue(localAttrib, value);
		}

		/// <summary>
		/// The flag is stored as an integer through the integer overload of
		/// CreateAndAssignStringValue.
		/// </summary>
		protected static void CreateAndAddAttribute(ColorType cxfColor, string name, bool value)
		{
			AssertNoLmxError(cxfColor.append_CustomAttribute());
			CustomAttributeType localAttrib = cxfColor.back_CustomAttribute();
			AssertNoLmxError(localAttrib.set_Name(name));
			CreateAndAssignStringValue(localAttrib, Convert.ToInt32(value));
		}

		/// <summary>
		/// Writes one color set per CxF palette. Every exported color goes into it, together with
		/// the collection specifications its colorspaces need.
		/// </summary>
		protected void ConvertColorsToCxfColors(IEnumerable<Color> colors, PaletteType cxfPalette, IPaletteExportSettings convertSettings)
		{
			AssertNoLmxError(cxfPalette.append_ColorSet());
			ColorSetType localColorSet = cxfPalette.back_ColorSet();
			// The set is named after the CxF palette, which for the bridged pass is the formatted
			// bridge name. The next line needs the palette change history that
			// ConvertPaletteToCxfPalette has already written.
			AssertNoLmxError(localColorSet.set_ColorSetName(cxfPalette.PaletteName));

			// Copy overall change history from Palette to 1st (and only) ColorSet
			AssertNoLmxError(localColorSet.append_ChangeHistory(cxfPalette.get_ChangeHistory(0)));

			// Only Bridged switches to bridged values; Original, and any other type, export the
			// colors themselves.
			bool isBridgedExport = (convertSettings.ColorExportType == ColorExportTypes.Bridged);

			// Loop through each color in Palette
			foreach (Color origColor in colors)
			{
				// In a bridged export the values come from BridgedColor, while the name, id,
				// category and tags below still come from the original color.
				var exportColor = isBridgedExport ? origColor.BridgedColor : origColor;
				// A color with no values is left out, so the set can hold fewer colors than the
				// palette.
				if (!exportColor.HasColorValues)
					continue;

				AssertNoLmxError(localColorSet.append_Color());
				ColorType localColor = localColorSet.back_Color();
				AssertNoLmxError(localColor.set_ColorName(origColor.NameValues.Name));
				AssertNoLmxError(localColor.set_UniqueID(origColor.ObjectId));
				// Each color's change history gets DateTime.MinValue as its single entry.
				AssertNoLmxError(localColor.append_ChangeHistory(ConvertDotNetDate(DateTime.MinValue)));

				if (!String.IsNullOrEmpty(origColor.Category))
					CreateAndAddAttribute(localColor, CustomColorAttributes.Category, origColor.Category);
				if (!String.IsNullOrEmpty(origColor.Tags))
					CreateAndAddAttribute(localColor, CustomColorAttributes.Tags, origColor.Tags);

				// In the retained mode, retained values go out first and the requested colorspaces
				// are added only when not already written. The other mode writes exactly the
				// requested colorspaces.
				if (convertSettings.AreAllRetainedColorSpacesExported)
				{
					// Output retained colorspaces (if possible) and export all colorspaces not explicitly skipped but skip any already exported.
					var colorSpacesExported = ConvertRetainedColorValues(exportColor, localColor, localColorSet, convertSettings);
					// The additional colorspaces and the retained ones both come from exportColor,
					// which is the bridged color in a bridged export.
					ConvertAdditionalColorValues(exportColor, localColor, localColorSet, convertSettings.ColorSpacesToExport, colorSpacesExported, true);
				}
				else
				{
					// Only export colorspaces specifically specified to export
					ConvertAdditionalColorValues(exportColor, localColor, localColorSet, convertSettings.ColorSpacesToExport, null, false);
				}

				AssertObjectIsValid(localColor.is_occurs_ok());
			}

			AssertObjectIsValid(localColorSet.is_occurs_ok());
		}

		/// <summary>
		/// Writes each retained value, except those the settings skip. It returns the colorspaces
		/// it wrote, so the additional pass does not write them twice.
		/// </summary>
		private static List<ColorSpaces> ConvertRetainedColorValues(Color color, ColorType cxfColor,
		                                                            ColorSetType colorSet,
		                                                            IPaletteExportSettings convertSettings)
		{
			// Loop over each colorspace in our Color that is retained and export it.
			List<ColorSpaces> colorSpacesExported = new List<ColorSpaces>();
			foreach (var localColorValue in color.ColorValues.Values)
			{
				ColorValue localColor = (ColorValue)localColorValue;
				// Values that are not retained are left to ConvertAdditionalColorValues, and only
				// if they are requested.
				if (!localColor.IsRetained)
					continue;
				var colorSpace = localColor.ColorSpace;
				if (convertSettings.HasColorSpacesToSkip && convertSettings.ColorSpacesToSkip.Contains(colorSpace))
					continue;
				colorSpacesExported.Add(colorSpace);

				// The set specification is ensured before the value is written, so the set
				// describes every colorspace that appears in it.
				EnsureColorSetSpecIsSet(colorSet, colorSpace, localColor);

				switch (colorSpace)
				{
					case ColorSpaces.AdobeRgb:
						ConvertColorValueAdobeRgb((ColorValueRgb)localColor, cxfColor);
						break;
					case ColorSpaces.Cmyk:
						ConvertColorValueCmyk((ColorValueCmyk)localColor, cxfColor);
						break;
					case ColorSpaces.Html:
						ConvertColorValueHtml((ColorValueString)localColor, cxfColor);
						break;
					case ColorSpaces.Lab:
						ConvertColorValueLab((ColorValueLab)localColor, cxfColor);
						break;
					case ColorSpaces.Lch:
						ConvertColorValueLch((ColorValueLch)localColor, cxfColor);
						break;
					case ColorSpaces.Munsell:
						ConvertColorValueMunsell((ColorValueMunsell)localColor, cxfColor);
						break;
					case ColorSpaces.Rgb:
						ConvertColorValueRgb((ColorValueRgb)localColor, cxfColor);
						break;
					case ColorSpaces.Spectral:
						ConvertColorValueSpectral((ColorValueSpectral)localColor, cxfColor);
						break;
					case ColorSpaces.sRgb:
						ConvertColorValueSrgb((ColorValueRgb)localColor, cxfColor);
						break;
					default:
						// A retained value in a colorspace not listed here stops the export with
						// an ArgumentException.
						throw new ArgumentException("Unsupported colorspace");
				}
			}

			return colorSpacesExported;
		}

		/// <summary>
		/// Writes each requested colorspace from the color's best or automatic values. It skips
		/// those already written and fails on a colorspace it cannot produce.
		/// </summary>
		private static void ConvertAdditionalColorValues(Color color, ColorType cxfColor, ColorSetType colorSet,
		                                                 IEnumerable<ColorSpaces> additionalColorSpaces, ICollection<ColorSpaces> colorSpacesOutputted, bool useRgbForSrgbOutput)
		{
			// Loop over each colorspace in our Color that we need to create Additional color spaces for
			foreach (var colorSpace in additionalColorSpaces)
			{
				if (colorSpacesOutputted != null && colorSpacesOutputted.Contains(colorSpace))
					continue;

				// Only Lab and LCh need a value to build their set specification; the other
				// colorspaces use defaults or need none, so null is passed for them.
				ColorValue colorSpecSource = null;
				switch (colorSpace)
				{
					case ColorSpaces.Lab:
						colorSpecSource = color.AutoColorValues.BestLab;
						break;
					case ColorSpaces.Lch:
						colorSpecSource = color.AutoColorValues.BestLch;
						break;
				}
				EnsureColorSetSpecIsSet(colorSet, colorSpace, colorSpecSource);

				switch (colorSpace)
				{
					case ColorSpaces.Cmyk:
						// CMYK is written only when the color already holds a CMYK value.
						if (color.ColorValues.HasCmyk)
							ConvertColorValueCmyk((ColorValueCmyk)color.ColorValues.Cmyk, cxfColor);
						break;
					case ColorSpaces.Html:
						ConvertColorValueHtml(color.AutoColorValues.Html, cxfColor);
						break;
					case ColorSpaces.Lab:
						ConvertColorValueLab(color.AutoColorValues.BestLab, cxfColor);
						break;
					case ColorSpaces.Lch:
						ConvertColorValueLch(color.AutoColorValues.BestLch, cxfColor);
						break;
					case ColorSpaces.Munsell:
						ConvertColorValueMunsell(color.AutoColorValues.Munsell, cxfColor);
						break;
					case ColorSpaces.Spectral:
						ConvertColorValueSpectral(color.AutoColorValues.BestSpectral, cxfColor);
						break;
					case ColorSpaces.sRgb:
						// In the retained mode sRGB values are written as a ColorSpaceRGB element,
						// and otherwise as ColorSpaceSRGB; import turns either one into an sRGB
						// value.
						if (useRgbForSrgbOutput)
							ConvertColorValueRgb(color.AutoColorValues.Srgb, cxfColor);
						else
							ConvertColorValueSrgb(color.AutoColorValues.Srgb, cxfColor);
						break;
					default:
						throw new ArgumentException("Unsupported additional colorspace");
				}
			}
		}

		/// <summary>
		/// Adds the collection-level specification a colorspace needs, or leaves the existing one
		/// when it already fits. The specification is then stored back on the set.
		/// </summary>
		private static void EnsureColorSetSpecIsSet(ColorSetType colorSet, ColorSpaces colorSpace, ColorValue colorValue)
		{
			// An existing specification is updated in place; otherwise a new one is built and
			// later assigned to the set.
			CollectionColorSpaceSpecificationType collectionSpec = colorSet.isset_CollectionColorSpaceSpecification() ? colorSet.CollectionColorSpaceSpecification : new CollectionColorSpaceSpecificationType();

			switch (colorSpace)
			{
				// CMYK needs a generic specification; it is added once and then kept.
				case ColorSpaces.Cmyk:
					{
						// We don't need to have a spec (it short circuits spec check)
						if (collectionSpec.isset_ColorSpaceSpecificationSpectrumGeneric())
							return;

						var generic = new ColorSpaceSpecificationSpectrumGeneric();
						SetColorSpaceSpecSpectrumRequiredFields(generic);
						collectionSpec.assign_ColorSpaceSpecificationSpectrumGeneric(generic);
						break;
					}

				// HTML and Munsell return before the final validation and assignment, so they
				// never change the set.
				case ColorSpaces.Html:
				case ColorSpaces.Munsell:
					// We don't need to have a spec (it short circuits spec check)
					return;
				// Lab and LCh need a tristimulus specification that matches the value's illuminant
				// and observer.
				case ColorSpaces.Lab:
				case ColorSpaces.Lch:
					{
						var illuminantColor = ((ColorValueTristimulus)colorValue).IlluminantColor;
						if (collectionSpec.isset_ColorSpaceSpecificationSpectrumTristimulus())
						{
							var collectionTristimulusSpec = collectionSpec.ColorSpaceSpecificationSpectrumTristimulus;

							var existingIlluminantType = collectionTristimulusSpec.IlluminationOptions.Illuminant.getenum_Illuminant();
							var incomingIlluminantType = GetCxfIlluminantType(illuminantColor.IlluminantType);

							var existingObserver = collectionTristimulusSpec.getenum_FieldOfView();
							var incomingObserver = GetCxfObserver(illuminantColor.Observer);

							// A matching illuminant and observer keep the existing specification.
							// A mismatch replaces it, so the last Lab or LCh value with a
							// different illuminant decides the set's specification.
							if (existingIlluminantType == incomingIlluminantType && existingObserver == incomingObserver)
								return;
						}

						var tristimulus = new ColorSpaceSpecificationSpectrumTristimulus();
						SetColorSpaceSpecSpectrumRequiredFields(tristimulus);
						SetColorSpaceSpecTristimulusRequiredFields(tristimulus, illuminantColor);
						collectionSpec.assign_ColorSpaceSpecificationSpectrumTristimulus(tristimulus);
						break;
					}

				// The RGB variants add a tristimulus specification with the default sRGB
				// illuminant, but only if no tristimulus specification exists yet. So a Lab value
				// written after them can still replace it, while one written before is kept.
				case ColorSpaces.AdobeRgb:
				case ColorSpaces.Rgb:
				case ColorSpaces.sRgb:
					{
						var illuminantColor = IlluminantStateTracker.DefaultSrgbIlluminant;
						if (collectionSpec.isset_ColorSpaceSpecificationSpectrumTristimulus())
							return;

						var tristimulus = new ColorSpaceSpecificationSpectrumTristimulus();
						SetColorSpaceSpecSpectrumRequiredFields(tristimulus);
						SetColorSpaceSpecTristimulusRequiredFields(tristimulus, illuminantColor);
						collectionSpec.assign_ColorSpaceSpecificationSpectrumTristimulus(tristimulus);
						break;
					}

				case ColorSpaces.Spectral:
					{
						// One spectral specification serves the whole set.
						if (collectionSpec.isset_ColorSpaceSpecificationSpectrumSpectral())
							return;

						var spectralSpec = new ColorSpaceSpecificationSpectrumSpectral();
						SetColorSpaceSpecSpectrumRequiredFields(spectralSpec);
						SetColorSpaceSpecSpectralRequiredFields(spectralSpec);
						collectionSpec.assign_ColorSpaceSpecificationSpectrumSpectral(spectralSpec);
						break;
					}

				default:
					throw new ArgumentException("Unsupported colorSpace");

			}

			// Every path that changed the specification ends here, where it is validated and
			// stored on the set.
			AssertObjectIsValid(collectionSpec.is_occurs_ok());
			colorSet.assign_CollectionColorSpaceSpecification(collectionSpec);

		}

		/// <summary>
		/// Uses the shared device defaults, so import checks on the converter's own files find the
		/// values they expect.
		/// </summary>
		private static void SetColorSpaceSpecSpectrumRequiredFields(ColorSpaceSpecificationSpectrumType colorSpaceSpec)
		{
			// For now, we support only one object/file.
			// Since our software only supports a single geometry/svceiwing/device configuration....
			SetColorSpaceSpecSpectrumRequiredFields(colorSpaceSpec, DefaultDeviceFilter, DefaultDevicePolarization, DefaultDeviceSpectrumType);
		}

		/// <summary>
		/// Sets the angle that CheckColorSpecSpectral compares against, then validates the
		/// specification.
		/// </summary>
		private static void SetColorSpaceSpecSpectralRequiredFields(ColorSpaceSpecificationSpectrumSpectralType colorSpaceSpec)
		{
			GeometryChoiceType localGeomChoice = new GeometryChoiceType();
			AssertNoLmxError(localGeomChoice.set_Angle(DefaultGeometryAngle));
			AssertObjectIsValid(localGeomChoice.is_occurs_ok());
			colorSpaceSpec.assign_GeometryChoice(localGeomChoice);
			AssertObjectIsValid(colorSpaceSpec.is_occurs_ok());
		}

		/// <summary>
		/// Writes a generic colorspace named "HTML" with a single "HTML" axis holding the string
		/// value, the only generic form CreateColorValueFromHtml accepts.
		/// </summary>
		private static void ConvertColorValueHtml(ColorValueString colorValueHtml, ColorType cxfColor)
		{
			ColorSpaceGeneric localColorSpace = new ColorSpaceGeneric();
			AssertNoLmxError(localColorSpace.append_ChangeHistory(ConvertDotNetDate(DateTime.MinValue)));
			var cxfHtml = ColorSpaces.Html.ToString().ToUpper();
			AssertNoLmxError(localColorSpace.set_Name(cxfHtml));
			AssertNoLmxError(localColorSpace.append_Axis());
			AxisType localAxis = localColorSpace.back_Axis();
			AssertNoLmxError(localAxis.set_AxisName(cxfHtml));
			AxisValueChoice localAxisChoice = new AxisValueChoice();
			AssertNoLmxError(localAxisChoice.set_AxisStringValue(colorValueHtml.Value));
			AssertObjectIsValid(localAxisChoice.is_occurs_ok());
			localAxis.assign_AxisValueChoice(localAxisChoice);
			AssertObjectIsValid(localAxis.is_occurs_ok());

			ColorSpaceSpecificationSpectrumGeneric localColorSpaceSpec = new ColorSpaceSpecificationSpectrumGeneric();
			// Each colorspace carries a nil specification; the real one lives at color set level,
			// through EnsureColorSetSpecIsSet.
			localColorSpaceSpec.setnil_ColorSpaceSpecificationSpectrumGeneric();
			localColorSpace.assign_ColorSpaceSpecificationSpectrumGeneric(localColorSpaceSpec);
			AssertObjectIsValid(localColorSpace.is_occurs_ok());

			AssertNoLmxError(cxfColor.append_ColorSpace());
			sg_ColorSpace cxfColorSpace = cxfColor.back_ColorSpace();
			cxfColorSpace.assign_ColorSpaceGeneric(localColorSpace);

			AssertObjectIsValid(cxfColorSpace.is_occurs_ok());
		}

		private static void ConvertColorValueMunsell(ColorValueMunsell colorValueMunsell, ColorType cxfColor)
		{
			ColorSpaceMunsell localColorSpace = new ColorSpaceMunsell();
			AssertNoLmxError(localColorSpace.append_ChangeHistory(ConvertDotNetDate(DateTime.MinValue)));
			// The name holds the full Munsell string that the import parser splits again, and the
			// collection name is the colorspace enum's name.
			AssertNoLmxError(localColorSpace.set_ColorName(colorValueMunsell.StringValue));
			AssertNoLmxError(localColorSpace.set_CollectionName(colorValueMunsell.ColorSpace.ToString()));

			ColorSpaceSpecificationSpectrumGeneric colorSpec = new ColorSpaceSpecificationSpectrumGeneric();
			colorSpec.setnil_ColorSpaceSpecificationSpectrumGeneric();
			localColorSpace.assign_ColorSpaceSpecificationSpectrumGeneric(colorSpec);
			AssertObjectIsValid(localColorSpace.is_occurs_ok());

			AssertNoLmxError(cxfColor.append_ColorSpace());
			sg_ColorSpace cxfColorSpace = cxfColor.back_ColorSpace();
			cxfColorSpace.assign_ColorSpaceMunsell(localColorSpace);

			AssertObjectIsValid(cxfColorSpace.is_occurs_ok());
		}

		private static void ConvertColorValueCmyk(ColorValueCmyk colorValueCmyk, ColorType cxfColor)
		{
			ColorSpaceCMYK localColorSpace = new ColorSpaceCMYK();
			AssertNoLmxError(localColorSpace.append_ChangeHistory(ConvertDotNetDate(DateTime.MinValue)));
			// The CMYK components are written as stored, without scaling.
			AssertNoLmxError(localColorSpace.set_Cyan(colorValueCmyk.Cyan));
			AssertNoLmxError(localColorSpace.set_Magenta(colorValueCmyk.Magenta));
			AssertNoLmxError(localColorSpace.set_Yellow(colorValueCmyk.Yellow));
			AssertNoLmxError(localColorSpace.set_Black(colorValueCmyk.Black));

			ColorSpaceSpecificationSpectrumGeneric localColorSpaceSpec = new ColorSpaceSpecificationSpectrumGeneric();
			localColorSpaceSpec.setnil_ColorSpaceSpecificationSpectrumGeneric();
			localColorSpace.assign_ColorSpaceSpecificationSpectrumGeneric(localColorSpaceSpec);
			AssertObjectIsValid(localColorSpace.is_occurs_ok());

			AssertNoLmxError(cxfColor.append_ColorSpace());
			sg_ColorSpace cxfColorSpace = cxfColor.back_ColorSpace();
			cxfColorSpace.assign_ColorSpaceCMYK(localColorSpace);

			AssertObjectIsValid(cxfColorSpace.is_occurs_ok());
		}

		private static void ConvertColorValueSpectral(ColorValueSpectral colorValueSpectral, ColorType cxfColor)
		{
			ColorSpaceSpectral localColorSpace = new ColorSpaceSpectral();
			AssertNoLmxError(localColorSpace.append_ChangeHistory(ConvertDotNetDate(DateTime.MinValue)));

			for (uint refIndex = 0; refIndex < colorValueSpectral.Reflectances.Length; refIndex++)
			{
				ReflectancePointType localReflectancePoint = new ReflectancePointType();
				AssertNoLmxError(localReflectancePoint.set_ReflectancePointType(colorValueSpectral.Reflectances[refIndex]));
				// Each point's wavelength is derived from its index: with a first wavelength of
				// 400 and an increment of 10, point 3 is written at 430.
				AssertNoLmxError(localReflectancePoint.set_Wavelength(colorValueSpectral.FirstWavelength + refIndex * colorValueSpectral.WavelengthIncrement));
				AssertObjectIsValid(localReflectancePoint.is_occurs_ok());

				localColorSpace.assign_ReflectancePoint(refIndex, localReflectancePoint);
			}

			ColorSpaceSpecificationSpectrumSpectral localColorSpec = new ColorSpaceSpecificationSpectrumSpectral();
			localColorSpec.setnil_ColorSpaceSpecificationSpectrumSpectral();
			localColorSpace.assign_ColorSpaceSpecificationSpectrumSpectral(localColorSpec);
			AssertObjectIsValid(localColorSpace.is_occurs_ok());

			AssertNoLmxError(cxfColor.append_ColorSpace());
			sg_ColorSpace cxfColorSpace = cxfColor.back_ColorSpace();
			cxfColorSpace.assign_ColorSpaceSpectral(localColorSpace);

			AssertObjectIsValid(cxfColorSpace.is_occurs_ok());
		}

		/// <summary>
		/// Joins the names with ", ", so {"A", "B"} becomes "A, B", which import splits on commas
		/// and trims back. An empty array writes an empty attribute, while null writes none.
		/// </summary>
		private static void AppendBridgePaletteNamesAttribute(PaletteType paletteType, string[] bridgePaletteNames)
		{
			if (bridgePaletteNames == null)
				return;

			var stringBuilder = new StringBuilder();
			for (var i = 0; i < bridgePaletteNames.Length; i++)
			{
				stringBuilder.Append(bridgePaletteNames[i]);
				if (i < bridgePaletteNames.Length - 1)
				{
					// The separator goes only between names, never after the last.
					stringBuilder.Append(", ");
				}
			}
			CreateAndAddAttribute(paletteType, CustomPaletteAttributes.BridgePalettes, stringBuilder.ToString());
		}

		#endregion



		/// <summary>
		/// Builds a document holding only the preamble and header; palettes are appended later by
		/// ConvertPaletteAndColorsToCxf.
		/// </summary>
		private CxF CreateStandardCxfDoc()
		{
			CxF cxfDoc = new CxF();
			Header localHeader = new Header();

			// The creator and its version come from the application model.
			AssertNoLmxError(localHeader.set_Creator(_appLevelModel.Title));
			AssertNoLmxError(localHeader.set_CreatorVersion(_appLevelModel.VersionNumber));

			// 1 Purpose is allowed
			AssertNoLmxError(localHeader.set_Purpose(""));
			// The header history records when the document was built, unlike the per-colorspace
			// entries, which use DateTime.MinValue.
			AssertNoLmxError(localHeader.append_ChangeHistory(ConvertDotNetDate(DateTime.Now)));
			AssertObjectIsValid(localHeader.is_occurs_ok());

			Preamble localPreamble = new Preamble();
			localPreamble.assign_Header(localHeader);
			AssertObjectIsValid(localPreamble.is_occurs_ok());
			cxfDoc.assign_Preamble(localPreamble);

			return cxfDoc;
		}

		#region Custom CxF Attribute Names

		/// <summary>
		/// Standard names of custom attributes attached to a color. These are also used when loading legacy XML files with no version number.
		/// </summary>
		private static class CustomColorAttributes
		{
			/// <summary>
			/// Matched with case during import, so a color attribute named "Category" is ignored.
			/// </summary>
			public const string Category = "category";
			public const string Tags = "tags";
		}

		/// <summary>
		/// Standard names of custom attributes attached to a palette.  These are also used when loading legacy XML files with no version number.
		/// </summary>
		private static class CustomPaletteAttributes
		{
			/// <summary>
			/// Import lowercases these names before comparing, so the mixed casing below matters
			/// only to the exact comparison in UpdateFileWithBridgePaletteNames.
			/// </summary>
			public const string IsSynched = "synched";
			public const string MinColumns = "mincols";
			public const string MaxColumns = "maxcols";
			public const string ColumnStepSize = "colstepsize";
			public const string CurrentColumns = "curcols";
			public const string BridgePalettes = "bridgepalettes";
			public const string IsSortable = "IsSortable";
			public const string Description = "Description";
			public const string CustomerName = "CustomerName";
			public const string CustomerNotes = "CustomerNotes";
		}

		#endregion

		#region Misc Helper Methods
		/// <summary>
		/// Convert a .NET DateTime to a LMX DateTime
		/// </summary>
		protected static c_datetime ConvertDotNetDate(DateTime dotNetDate)
		{
			// Copies the date and time fields one by one; fractions of a second are not carried
			// over.
			c_datetime date = new c_datetime();
			date.year = dotNetDate.Year;
			date.month = (uint)dotNetDate.Month;
			date.day = (uint)dotNetDate.Day;
			date.hours = (uint)dotNetDate.Hour;
			date.mins = (uint)dotNetDate.Minute;
			date.secs = dotNetDate.Second;
			// The offset comes from the machine's current time zone for that date, whatever the
			// DateTime's Kind is.
			TimeSpan utcOffset = TimeZone.CurrentTimeZone.GetUtcOffset(dotNetDate);
			// A zero hour offset marks the date as UTC. Otherwise hours and minutes are set, so
			// +05:30 gives (5, 30) and -03:30 gives (-3, 30).
			if (utcOffset.Hours == 0)
				date.is_utc = true; // Offset not valid when is UTC.
			else
				date.set_offset(utcOffset.Hours, (uint)Math.Abs(utcOffset.Minutes));

			return date;
		}

		/// <summary>
		/// Turns a failed occurrence check on a binding object into an ApplicationException, which
		/// stops the export.
		/// </summary>
		protected static void AssertObjectIsValid(bool validityResult)
		{
			if (!validityResult)
			{
				throw new ApplicationException(Resources.CxF_Error_Invalid_Object);
			}
		}

		/// <summary>
		/// Set abstract fields required for creating a colorspec
		/// </summary>
		private static void SetColorSpaceSpecSpectrumRequiredFields(ColorSpaceSpecificationSpectrumType colorSpaceSpec,
		                                                            DeviceFilterType.Eenum_DeviceFilterType prefDeviceFilter,
		                                                            bool prefDevicePolarization,
		                                                            SpectrumType.Eenum_SpectrumType prefSpectrumType)
		{
			// Sets the device filter, polarization and spectrum type, the three fields
			// CheckColorSpecSpectrum reads on import.
			DeviceFilter localDeviceFilter = new DeviceFilter();
			localDeviceFilter.setenum_DeviceFilterType(prefDeviceFilter);
			colorSpaceSpec.assign_DeviceFilter(localDeviceFilter);

			DevicePolarization localDevicePolarization = new DevicePolarization();
			AssertNoLmxError(localDevicePolarization.set_DevicePolarization(prefDevicePolarization));
			colorSpaceSpec.assign_DevicePolarization(localDevicePolarization);

			SpectrumType localSpectrumType = new SpectrumType();
			localSpectrumType.setenum_SpectrumType(prefSpectrumType);
			colorSpaceSpec.assign_Spectrum(localSpectrumType);

			// Every specification gets one change-history entry dated DateTime.MinValue.
			AssertNoLmxError(colorSpaceSpec.append_ChangeHistory(ConvertDotNetDate(DateTime.MinValue)));
		}

		/// <summary>
		/// Set fields required for creating a tristimulus colorspec
		/// </summary>
		private static void SetColorSpaceSpecTristimulusRequiredFields(ColorSpaceSpecificationSpectrumTristimulusType colorSpaceSpec, IlluminantColor illuminantColor)
		{
			// Writes the illuminant and observer that EnsureColorSetSpecIsSet compares when
			// deciding whether to replace a specification.
			Illuminant localIlluminant = new Illuminant();
			var LmxIlluminantType = GetCxfIlluminantType(illuminantColor.IlluminantType);
			localIlluminant.setenum_Illuminant(LmxIlluminantType);

			if (LmxIlluminantType == Illuminant.Eenum_Illuminant.ID_illuminantcustom)
			{
				// A spectral illuminant is named by its ObjectId. Any other type that ends up as
				// custom is named by its enum name, so import finds it only if that name yields a
				// known key.
				var customName = illuminantColor.IlluminantType == IlluminantTypes.Spectral
					? illuminantColor.ObjectId
					: illuminantColor.IlluminantType.ToString();
				AssertNoLmxError(localIlluminant.set_CustomName(customName));
			}

			AssertObjectIsValid(localIlluminant.is_occurs_ok());

			IlluminationOptionsType localIllumOptions = new IlluminationOptionsType();
			localIllumOptions.assign_Illuminant(localIlluminant);
			AssertObjectIsValid(localIllumOptions.is_occurs_ok());
			colorSpaceSpec.assign_IlluminationOptions(localIllumOptions);

			var LmxObserver = GetCxfObserver(illuminantColor.Observer);
			colorSpaceSpec.setenum_FieldOfView(LmxObserver);

			AssertObjectIsValid(colorSpaceSpec.is_occurs_ok());
		}

		/// <summary>
		/// Maps each supported illuminant to its CxF enum; any type not listed is written as
		/// custom.
		/// </summary>
		private static Illuminant.Eenum_Illuminant GetCxfIlluminantType(IlluminantTypes illuminantType)
		{
			switch (illuminantType)
			{
				case IlluminantTypes._9300:
					return Illuminant.Eenum_Illuminant.ID_illuminant9300;
				case IlluminantTypes.A:
					return Illuminant.Eenum_Illuminant.ID_illuminanta;
				case IlluminantTypes.B:
					return Illuminant.Eenum_Illuminant.ID_illuminantb;
				case IlluminantTypes.C:
					return Illuminant.Eenum_Illuminant.ID_illuminantc;
				case IlluminantTypes.D50:
					return Illuminant.Eenum_Illuminant.ID_illuminantd50;
				case IlluminantTypes.D55:
					return Illuminant.Eenum_Illuminant.ID_illuminantd55;
				case IlluminantTypes.D65:
					return Illuminant.Eenum_Illuminant.ID_illuminantd65;
				case IlluminantTypes.D75:
					return Illuminant.Eenum_Illuminant.ID_illuminantd75;
				case IlluminantTypes.E:
					return Illuminant.Eenum_Illuminant.ID_illuminante;
				case IlluminantTypes.F11:
					return Illuminant.Eenum_Illuminant.ID_illuminantf11WWF11warm;
				case IlluminantTypes.F12:
					return Illuminant.Eenum_Illuminant.ID_illuminantf12WWFhomeoffice;
				case IlluminantTypes.F2:
					return Illuminant.Eenum_Illuminant.ID_illuminantf2CWF2cool;
				case IlluminantTypes.F3:
					return Illuminant.Eenum_Illuminant.ID_illuminantf3NWF3nat;
				case IlluminantTypes.F7:
					return Illuminant.Eenum_Illuminant.ID_illuminantf7DF7dayl;
				case IlluminantTypes.Spectral:
					return Illuminant.Eenum_Illuminant.ID_illuminantcustom;
				default:
					// Only logged; the export carries on with the custom illuminant.
					if (IsLogDebugEnabled)
						Log.DebugFormat("Specified illuminant type [{0}] is not supported by CxF2, and will be exported as Custom.", illuminantType);

					return Illuminant.Eenum_Illuminant.ID_illuminantcustom;
			}
		}

		/// <summary>
		/// NotSet is written as 2°, so it reads back as a 2° observer. A value outside the enum
		/// throws.
		/// </summary>
		private static ColorSpaceSpecificationSpectrumTristimulusType.Eenum_FieldOfView GetCxfObserver(ObserverTypes observerType)
		{
			switch (observerType)
			{
				case ObserverTypes.NotSet:
				case ObserverTypes.Two:
					return ColorSpaceSpecificationSpectrumTristimulusType.Eenum_FieldOfView.ID_fov2;
				case ObserverTypes.Ten:
					return ColorSpaceSpecificationSpectrumTristimulusType.Eenum_FieldOfView.ID_fov10;
			}

			// Should never get here...
			throw new ArgumentOutOfRangeException("observerType");
		}

		/// <summary>
		/// Channels are written in unit range, so 128 becomes 128/255, about 0.502, and reads back
		/// as 128 on import.
		/// </summary>
		private static void ConvertColorValueRgb(ColorValueRgb colorValueRgb, ColorType cxfColor)
		{
			ColorSpaceRGB localColorSpace = new ColorSpaceRGB();
			AssertNoLmxError(localColorSpace.append_ChangeHistory(ConvertDotNetDate(DateTime.MinValue)));

			// NOTE: In order to support srgb, we have to change the underlying values to use RGB64, where 1.0 = 255 (??)
			AssertNoLmxError(localColorSpace.set_Red(colorValueRgb.R / 255.0));
			AssertNoLmxError(localColorSpace.set_Green(colorValueRgb.G / 255.0));
			AssertNoLmxError(localColorSpace.set_Blue(colorValueRgb.B / 255.0));

			// We don't support anything other than 8/255'ish Floating point RGBs.
			localColorSpace.setenum_ColorDepth(ColorSpaceRGBType.Eenum_ColorDepth.ID_depth255);

			ColorSpaceSpecificationSpectrumTristimulus colorSpec = new ColorSpaceSpecificationSpectrumTristimulus();
			// Like the other colorspace writers, it attaches a nil specification and relies on the
			// set-level tristimulus specification.
			colorSpec.setnil_ColorSpaceSpecificationSpectrumTristimulus();
			localColorSpace.assign_ColorSpaceSpecificationSpectrumTristimulus(colorSpec);
			AssertObjectIsValid(localColorSpace.is_occurs_ok());

			AssertNoLmxError(cxfColor.append_ColorSpace());
			sg_ColorSpace cxfColorSpace = cxfColor.back_ColorSpace();
			cxfColorSpace.assign_ColorSpaceRGB(localColorSpace);

			AssertObjectIsValid(cxfColorSpace.is_occurs_ok());
		}

		/// <summary>
		/// Same layout as ConvertColorValueRgb, but in an AdobeRGB element, which import does not
		/// read back.
		/// </summary>
		private static void ConvertColorValueAdobeRgb(ColorValueRgb colorValueRgb, ColorType cxfColor)
		{
			ColorSpaceAdobeRGB localColorSpace = new ColorSpaceAdobeRGB();
			AssertNoLmxError(localColorSpace.append_ChangeHistory(ConvertDotNetDate(DateTime.MinValue)));

			// NOTE: In order to support srgb, we have to change the underlying values to use RGB64, where 1.0 = 255 (??)
			AssertNoLmxError(localColorSpace.set_Red(colorValueRgb.R / 255.0));
			AssertNoLmxError(localColorSpace.set_Green(colorValueRgb.G / 255.0));
			AssertNoLmxError(localColorSpace.set_Blue(colorValueRgb.B / 255.0));

			// We don't support anything other than 8/255'ish Floating point RGBs.
			localColorSpace.setenum_ColorDepth(ColorSpaceAdobeRGBType.Eenum_ColorDepth.ID_depth255);

			ColorSpaceSpecificationSpectrumTristimulus colorSpec = new ColorSpaceSpecificationSpectrumTristimulus();
			colorSpec.setnil_ColorSpaceSpecificationSpectrumTristimulus();
			localColorSpace.assign_ColorSpaceSpecificationSpectrumTristimulus(colorSpec);
			AssertObjectIsValid(localColorSpace.is_occurs_ok());

			AssertNoLmxError(cxfColor.append_ColorSpace());
			sg_ColorSpace cxfColorSpace = cxfColor.back_ColorSpace();
			cxfColorSpace.assign_ColorSpaceAdobeRGB(localColorSpace);

			AssertObjectIsValid(cxfColorSpace.is_occurs_ok());
		}
		
		/// <summary>
		/// Same scaling and depth as ConvertColorValueRgb, but in an sRGB element.
		/// </summary>
		private static void ConvertColorValueSrgb(ColorValueRgb colorValueSrgb, ColorType cxfColor)
		{
			ColorSpaceSRGB localColorSpace = new ColorSpaceSRGB();
			AssertNoLmxError(localColorSpace.append_ChangeHistory(ConvertDotNetDate(DateTime.MinValue)));

			// NOTE: In order to support srgb, we have to change the underlying values to use RGB64, where 1.0 = 255 (??)
			AssertNoLmxError(localColorSpace.set_Red(colorValueSrgb.R / 255.0));
			AssertNoLmxError(localColorSpace.set_Green(colorValueSrgb.G / 255.0));
			AssertNoLmxError(localColorSpace.set_Blue(colorValueSrgb.B / 255.0));

			// We don't support anything other than 8/255'ish Floating point RGBs.
			localColorSpace.setenum_ColorDepth(ColorSpaceSRGBType.Eenum_ColorDepth.ID_depth255);

			ColorSpaceSpecificationSpectrumTristimulus colorSpec = new ColorSpaceSpecificationSpectrumTristimulus();
			colorSpec.setnil_ColorSpaceSpecificationSpectrumTristimulus();
			localColorSpace.assign_ColorSpaceSpecificationSpectrumTristimulus(colorSpec);
			AssertObjectIsValid(localColorSpace.is_occurs_ok());

			AssertNoLmxError(cxfColor.append_ColorSpace());
			sg_ColorSpace cxfColorSpace = cxfColor.back_ColorSpace();
			cxfColorSpace.assign_ColorSpaceSRGB(localColorSpace);

			AssertObjectIsValid(cxfColorSpace.is_occurs_ok());
		}

		/// <summary>
		/// The L, a and b values are written as stored; the illuminant goes only into the set-level
		/// specification.
		/// </summary>
		private static void ConvertColorValueLab(ColorValueLab colorValueLab, ColorType cxfColor)
		{
			ColorSpaceCIELab localColorSpace = new ColorSpaceCIELab();
			AssertNoLmxError(localColorSpace.set_L(colorValueLab.L));
			AssertNoLmxError(localColorSpace.set_A(colorValueLab.A));
			AssertNoLmxError(localColorSpace.set_B(colorValueLab.B));
			AssertNoLmxError(localColorSpace.append_ChangeHistory(ConvertDotNetDate(DateTime.MinValue)));

			ColorSpaceSpecificationSpectrumTristimulus colorSpec = new ColorSpaceSpecificationSpectrumTristimulus();
			colorSpec.setnil_ColorSpaceSpecificationSpectrumTristimulus();
			localColorSpace.assign_ColorSpaceSpecificationSpectrumTristimulus(colorSpec);
			AssertObjectIsValid(localColorSpace.is_occurs_ok());

			AssertNoLmxError(cxfColor.append_ColorSpace());
			sg_ColorSpace cxfColorSpace = cxfColor.back_ColorSpace();
			cxfColorSpace.assign_ColorSpaceCIELab(localColorSpace);

			AssertObjectIsValid(cxfColorSpace.is_occurs_ok());
		}

		/// <summary>
		/// The L, C and h values are written as stored, with the illuminant again kept at set
		/// level.
		/// </summary>
		private static void ConvertColorValueLch(ColorValueLch colorValueLch, ColorType cxfColor)
		{
			ColorSpaceCIELCh localColorSpace = new ColorSpaceCIELCh();
			AssertNoLmxError(localColorSpace.set_L(colorValueLch.L));
			AssertNoLmxError(localColorSpace.set_C(colorValueLch.C));
			AssertNoLmxError(localColorSpace.set_H(colorValueLch.H));
			AssertNoLmxError(localColorSpace.append_ChangeHistory(ConvertDotNetDate(DateTime.MinValue)));

			ColorSpaceSpecificationSpectrumTristimulus colorSpec = new ColorSpaceSpecificationSpectrumTristimulus();
			colorSpec.setnil_ColorSpaceSpecificationSpectrumTristimulus();
			localColorSpace.assign_ColorSpaceSpecificationSpectrumTristimulus(colorSpec);
			AssertObjectIsValid(localColorSpace.is_occurs_ok());

			AssertNoLmxError(cxfColor.append_ColorSpace());
			sg_ColorSpace cxfColorSpace = cxfColor.back_ColorSpace();
			cxfColorSpace.assign_ColorSpaceCIELCh(localColorSpace);

			AssertObjectIsValid(cxfColorSpace.is_occurs_ok());
		}

		/// <summary>
		/// Asserts that no error has occurred.  Throws an exception if an error occurred.
		/// </summary>
		/// <param name="resultCode">The error code to test against.</param>
		protected static void AssertNoLmxError(elmx_error resultCode)
		{
			// Every call site uses this overload, so any result other than LMX_ok throws.
			AssertNoLmxError(resultCode, true);
		}

		/// <summary>
		/// Asserts that no error has occurred.
		/// </summary>
		/// <param name="resultCode">The error code to test against.</param>
		/// <param name="throwException">If an exception should throw if an error occurred.</param>
		private static void AssertNoLmxError(elmx_error resultCode, bool throwException)
		{
			// The exception message is the resource text filled in with the result code's enum
			// name.
			if (resultCode != elmx_error.LMX_ok)
			{
				if (throwException)
				{
					throw (new ApplicationException(string.Format(Resources.CxF_Error_LMX_Error, Enum<elmx_error>.GetName(resultCode))));
				}
			}
		}

		#endregion

	}
}
