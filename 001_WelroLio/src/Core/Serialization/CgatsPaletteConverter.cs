/*
 * Maps palettes to and from CGATS.17 XML documents through XML-serializable element classes. Each
 * element class pairs a public double-underscore field, which XmlSerializer binds, with an
 * XmlIgnore property for code to use. Reading goes ReadFromFile, then ConvertFromDoc, then
 * ConvertPaletteFromDoc: the converter builds at most one palette from the preamble and the first
 * data block of the first data section, choosing a color space and finding channel columns by
 * field name. Writing goes ConvertFromPalette, then AddHeaderInfo and ConvertPaletteToData: it
 * fills the preamble, the header and a Lab-only four-column table, then serializes through
 * CgatsPaletteWriter, which puts a doctype before the root.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using log4net;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.Utility;
using WelroLio.Properties;

namespace WelroLio.Core.Serialization
{
	/// <summary>
	/// Used for Cgats palettes when exported to Quark
	/// </summary>
	[Serializable]
	[XmlRoot("keyword", IsNullable = false)]
	public class keyword
	{
		// Internal representation
		[EditorBrowsable(EditorBrowsableState.Advanced), XmlAttribute("id", DataType = "ID")]
		public string __id;

		// Attributes
		[XmlAttribute("name", DataType = "string"), EditorBrowsable(EditorBrowsableState.Advanced)]
		public string __name;

		// Internal representation
		[EditorBrowsable(EditorBrowsableState.Advanced), XmlAttribute("value", DataType = "string")]
		public string __value;

		// Attributes
		[XmlAttribute("data_type", DataType = "string"), EditorBrowsable(EditorBrowsableState.Advanced)]
		public string __data_type;

		// Internal representation
		[EditorBrowsable(EditorBrowsableState.Advanced), XmlAttribute("comment", DataType = "string")]
		public string __comment;

		// Properties
		[XmlIgnore]
		public string id
		{
			// The serializer reads and writes the __id field, and this property is XmlIgnore, so
			// the value is not emitted twice.
			get { return __id; }
			set { __id = value; }
		}

		// Properties
		[XmlIgnore]
		public string name
		{
			get { return __name; }
			set { __name = value; }
		}

		// Properties
		[XmlIgnore]
		// ReSharper disable once InconsistentNaming
		public string value
		{
			get { return __value; }
			set { __value = value; }
		}

		// Properties
		[XmlIgnore]
		public string data_type
		{
			get { return __data_type; }
			set { __data_type = value; }
		}

		// Properties
		[XmlIgnore]
		public string comment
		{
			get { return __comment; }
			set { __comment = value; }
		}
	}

	/// <summary>
	/// Element whose only content is text; AddHeaderInfo stores the exported palette's .cui file
	/// name here.
	/// </summary>
	[Serializable]
	[XmlRoot("ui_spec", IsNullable = false)]
	public class ui_spec
	{
		#region Value

		/// <summary>
		/// XmlText makes the string the element's content rather than an attribute or child
		/// element.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced), XmlText(DataType = "string")]
		public string __Value;

		[XmlIgnore]
		public string Value
		{
			get { return __Value; }
			set { __Value = value; }
		}

		#endregion
	}

	/// <summary>
	/// On read, only file_descriptor and created are used (name and date of the palette). On write,
	/// standard, originator, file_descriptor and created are filled.
	/// </summary>
	[Serializable]
	[XmlRoot("cgats17.preamble", IsNullable = false)]
	public class cgats17_preamble
	{
		// Internal representation
		[EditorBrowsable(EditorBrowsableState.Advanced), XmlAttribute("id", DataType = "ID")]
		public string __id;

		// Attributes
		[EditorBrowsable(EditorBrowsableState.Advanced), XmlAttribute("comment", DataType = "string")]
		public string __comment;

		// Element
		[XmlElement(Type = typeof(standard), ElementName = "standard", IsNullable = false, Form = XmlSchemaForm.Qualified), EditorBrowsable(EditorBrowsableState.Advanced)]
		public standard __standard;

		// Element
		[XmlElement(Type = typeof(comment), ElementName = "comment", IsNullable = false, Form = XmlSchemaForm.Qualified), EditorBrowsable(EditorBrowsableState.Advanced)]
		public commentCollection __commentCollection;

		// Element
		[EditorBrowsable(EditorBrowsableState.Advanced), XmlElement(Type = typeof(originator), ElementName = "originator", IsNullable = false, Form = XmlSchemaForm.Qualified)]
		public originator __originator;

		// Element
		[XmlElement(Type = typeof(file_descriptor), ElementName = "file_descriptor", IsNullable = false, Form = XmlSchemaForm.Qualified), EditorBrowsable(EditorBrowsableState.Advanced)]
		public file_descriptor __file_descriptor;

		// Element
		[XmlElement(Type = typeof(created), ElementName = "created", IsNullable = false, Form = XmlSchemaForm.Qualified), EditorBrowsable(EditorBrowsableState.Advanced)]
		public created __created;

		// Properties
		[XmlIgnore]
		public string id
		{
			get { return __id; }
			set { __id = value; }
		}

		// Properties
		[XmlIgnore]
		public string comment
		{
			get { return __comment; }
			set { __comment = value; }
		}

		[XmlIgnore]
		public standard standard
		{
			get
			{
				// Getters like this create the child on first access, so callers can chain such as
				// preamble.standard.Value without null checks. Once read, the field is non-null
				// and is therefore serialized as an element even if its Value stays unset.
				if (__standard == null)
				{
					__standard = new standard();
				}
				return __standard;
			}
			set { __standard = value; }
		}

		[XmlIgnore]
		public commentCollection commentCollection
		{
			get
			{
				if (__commentCollection == null)
				{
					__commentCollection = new commentCollection();
				}
				return __commentCollection;
			}
			set { __commentCollection = value; }
		}

		[XmlIgnore]
		public originator originator
		{
			get
			{
				if (__originator == null)
				{
					__originator = new originator();
				}
				return __originator;
			}
			set { __originator = value; }
		}

		[XmlIgnore]
		public file_descriptor file_descriptor
		{
			get
			{
				if (__file_descriptor == null)
				{
					__file_descriptor = new file_descriptor();
				}
				return __file_descriptor;
			}
			set { __file_descriptor = value; }
		}

		[XmlIgnore]
		public created created
		{
			get
			{
				if (__created == null)
				{
					__created = new created();
				}
				return __created;
			}
			set { __created = value; }
		}
	}

	/// <summary>
	/// Carries only attributes: id, name and comment.
	/// </summary>
	[Serializable]
	[XmlRoot("data_format_identifier", IsNullable = false)]
	public class data_format_identifier
	{

		// Internal representation
		[EditorBrowsable(EditorBrowsableState.Advanced), XmlAttribute("id", DataType = "ID")]
		public string __id;

		// Attributes
		[EditorBrowsable(EditorBrowsableState.Advanced), XmlAttribute("name", DataType = "string")]
		public string __name;

		// Attributes
		[EditorBrowsable(EditorBrowsableState.Advanced), XmlAttribute("comment", DataType = "string")]
		public string __comment;

		// Properties
		[XmlIgnore]
		public string id
		{
			get { return __id; }
			set { __id = value; }
		}

		// Properties
		[XmlIgnore]
		public string name
		{
			get { return __name; }
			set { __name = value; }
		}

		// Properties
		[XmlIgnore]
		public string comment
		{
			get { return __comment; }
			set { __comment = value; }
		}
	}

	#region Colorant

	/// <summary>
	/// Same pattern as serial, number_of_sets and material: an id and comment attribute plus text
	/// content.
	/// </summary>
	[Serializable]
	[XmlRoot("colorant", IsNullable = false)]
	public class colorant
	{
		// Internal representation
		[EditorBrowsable(EditorBrowsableState.Advanced), XmlAttribute("id", DataType = "ID")]
		public string __id;

		// Attributes
		[EditorBrowsable(EditorBrowsableState.Advanced), XmlAttribute("comment", DataType = "string")]
		public string __comment;

		// Internal representation
		[EditorBrowsable(EditorBrowsableState.Advanced), XmlText(DataType = "string")]
		public string __Value;

		// Properties
		[XmlIgnore]
		public string id
		{
			get { return __id; }
			set { __id = value; }
		}

		// Properties
		[XmlIgnore]
		public string comment
		{
			get { return __comment; }
			set { __comment = value; }
		}

		// Properties
		[XmlIgnore]
		public string Value
		{
			get { return __Value; }
			set { __Value = value; }
		}
	}

	#endregion

	#region Serial

	/// <summary>
	/// number_of_sets and number_of_fields are written as decimal strings by ConvertPaletteToData;
	/// this class has the same text-plus-attributes shape.
	/// </summary>
	[Serializable]
	[XmlRoot("serial", IsNullable = false)]
	public class serial
	{
		// Internal representation
		[EditorBrowsable(EditorBrowsableState.Advanced), XmlAttribute("id", DataType = "ID")]
		public string __id;

		// Attributes
		[EditorBrowsable(EditorBrowsableState.Advanced), XmlAttribute("comment", DataType = "string")]
		public string __comment;

		// Internal representation
		[EditorBrowsable(EditorBrowsableState.Advanced), XmlText(DataType = "string")]
		public string __Value;

		// Properties
		[XmlIgnore]
		public string id
		{
			get { return __id; }
			set { __id = value; }
		}

		// Properties
		[XmlIgnore]
		public string comment
		{
			get { return __comment; }
			set { __comment = value; }
		}

		// Properties
		[XmlIgnore]
		public string Value
		{
			get { return __Value; }
			set { __Value = value; }
		}
	}

	#endregion

	#region Number of sets

	[Serializable]
	[XmlRoot("number_of_sets", IsNullable = false)]
	public class number_of_sets
	{
		// Internal representation
		[XmlAttribute("id", DataType = "ID"), EditorBrowsable(EditorBrowsableState.Advanced)]
		public string __id;

		// Attributes
		[EditorBrowsable(EditorBrowsableState.Advanced), XmlAttribute("comment", DataType = "string")]
		public string __comment;

		// Internal representation
		[EditorBrowsable(EditorBrowsableState.Advanced), XmlText(DataType = "string")]
		public string __Value;

		// Properties
		[XmlIgnore]
		public string id
		{
			get { return __id; }
			set { __id = value; }
		}

		// Properties
		[XmlIgnore]
		public string comment
		{
			get { return __comment; }
			set { __comment = value; }
		}

		// Properties
		[XmlIgnore]
		public string Value
		{
			get { return __Value; }
			set { __Value = value; }
		}
	}
	#endregion

	#region Material

	[Serializable]
	[XmlRoot("material", IsNullable = false)]
	public class material
	{
		// Internal representation
		[EditorBrowsable(EditorBrowsableState.Advanced), XmlAttribute("id", DataType = "ID")]
		public string __id;

		// Attributes
		[EditorBrowsable(EditorBrowsableState.Advanced), XmlAttribute("comment", DataType = "string")]
		public string __comment;

		// Internal representation
		[EditorBrowsable(EditorBrowsableState.Advanced), XmlText(DataType = "string")]
		public string __Value;

		// Properties
		[XmlIgnore]
		public string id
		{
			get { return __id; }
			set { __id = value; }
		}

		// Properties
		[XmlIgnore]
		public string comment
		{
			get { return __comment; }
			set { __comment = value; }
		}

		// Properties
		[XmlIgnore]
		public string Value
		{
			get { return __Value; }
			set { __Value = value; }
		}
	}

	#endregion

	#region table

	/// <summary>
	/// List-like wrapper over its rows; every member goes through the trCollection property, so
	/// even Count or enumeration on an empty table creates the collection.
	/// </summary>
	[Serializable]
	[XmlRoot("table", IsNullable = false)]
	public class table
	{
		// Internal representation
		[XmlAttribute("id", DataType = "ID"), EditorBrowsable(EditorBrowsableState.Advanced)]
		public string __id;

		// Attributes
		[EditorBrowsable(EditorBrowsableState.Advanced), XmlAttribute("comment", DataType = "string")]
		public string __comment;

		// Element
		[XmlElement(Type = typeof(tr), ElementName = "tr", IsNullable = false, Form = XmlSchemaForm.Qualified), EditorBrowsable(EditorBrowsableState.Advanced)]
		public trCollection __trCollection;

		/// <summary>
		/// DispId -4 is the standard COM enumerator id, so COM clients can iterate the rows.
		/// </summary>
		[DispId(-4)]
		public System.Collections.IEnumerator GetEnumerator()
		{
			return trCollection.GetEnumerator();
		}

		public tr Add(tr obj)
		{
			return trCollection.Add(obj);
		}

		[XmlIgnore]
		public tr this[int index]
		{
			get { return trCollection[index]; }
		}

		[XmlIgnore]
		public int Count
		{
			get { return trCollection.Count; }
		}

		public void Clear()
		{
			trCollection.Clear();
		}

		/// <summary>
		/// Fetches the row first so it can be returned after it is removed from the collection.
		/// </summary>
		public tr Remove(int index)
		{
			var defaultMember = this.trCollection[index];
			trCollection.Remove(defaultMember);
			return defaultMember;
		}

		public void Remove(object obj)
		{
			((ArrayList)trCollection).Remove(obj);
		}

		// Properties
		[XmlIgnore]
		public string id
		{
			get { return __id; }
			set { __id = value; }
		}

		// Properties
		[XmlIgnore]
		public string comment
		{
			get { return __comment; }
			set { __comment = value; }
		}

		[XmlIgnore]
		public trCollection trCollection
		{
			get
			{
				if (__trCollection == null)
				{
					__trCollection = new trCollection();
				}
				return __trCollection;
			}
			set { __trCollection = value; }
		}
	}

	#endregion

	#region color_usage_recommendation

	/// <summary>
	/// ConvertFromPalette's header step writes "1" here.
	/// </summary>
	[Serializable]
	[XmlRoot("color_usage_recommendation", IsNullable = false)]
	public class color_usage_recommendation
	{
		#region Value

		// Internal representation
		[EditorBrowsable(EditorBrowsableState.Advanced), XmlText(DataType = "string")]
		public string __Value;

		// Properties
		[XmlIgnore]
		public string Value
		{
			get { return __Value; }
			set { __Value = value; }
		}

		#endregion
	}
	#endregion

	/// <summary>
	/// Converts between WelroLio Palettes and Cgats17 documents.
	/// </summary>
	[InjectedSingleton]
	public class CgatsPaletteConverter : ICgatsPaletteConverter
	{
		#region Fields.

		/// <summary>
		/// Used for both std_version and dtd_version of an exported document.
		/// </summary>
		private const string Version1 = "1.0";

		/// <summary>
		/// Tokens are four characters, with RGB and LAB padded by a trailing space. The header
		/// value is upper-cased before comparison, so "lab " matches, but "LAB" without the space
		/// does not and falls through to the field-name search.
		/// </summary>
		private const string CgatsRgbColorSpace = "RGB ";
		private const string CgatsCmykColorSpace = "CMYK";
		private const string CgatsLabColorSpace = "LAB ";

		private readonly IPaletteFactory _paletteFactory;
		private readonly IColorFactory _colorFactory;
		private readonly ICultureConverter _cultureConverter;
		/// <summary>
		/// Built with CgatsPaletteWriter so writes emit the custom doctype; the same serializer
		/// also reads.
		/// </summary>
		private readonly PaletteSerializer<cgats17> _serializer;
		
		#endregion

		public CgatsPaletteConverter(IPaletteFactory paletteFactory, 
			IColorFactory colorFactory,
			ICultureConverter cultureConverter)
		{
			_paletteFactory = paletteFactory;
			_colorFactory = colorFactory;
			_cultureConverter = cultureConverter;
			_serializer = new PaletteSerializer<cgats17>(new CgatsPaletteWriter());
		}

		#region From Cgats17 document.

		/// <summary>
		/// The palette takes its name from file_descriptor and origin NotSet. Only a
		/// FormatException from date parsing is swallowed, leaving whatever CreatedDate the factory
		/// set; other exceptions propagate.
		/// </summary>
		private Palette GetInitialPalette(cgats17_preamble preamble,
			PaletteTypes paletteType)
		{
			// The file_descriptor getter creates an empty descriptor when the element was absent,
			// so a missing name reaches the factory as that element's unset Value.
			var palette = (Palette)_paletteFactory.Create(preamble.file_descriptor.Value, PaletteOrigins.NotSet, paletteType);
			try
			{
				palette.CreatedDate = _cultureConverter.ToDateTime(preamble.created.Value);
			}
			catch (FormatException)
			{
				// silently ignore.
			}

			return palette;
		}

		/// <summary>
		/// Appends one color per table row to the palette; names come from column 0 and channel
		/// values from consecutive columns starting at the resolved first channel.
		/// </summary>
		private void ConvertPaletteFromDoc(cgats17_data_section dataSection, Palette palette)
		{
			// Upper-cased so the comparisons against the four-character tokens ignore case; a
			// missing value makes ToUpper throw.
			var defaultColorSpace = dataSection.cgats17_data_section_header.quark_format.default_color_space.Value.ToUpper();
			// Only the first data block is read; any further blocks in the section are ignored.
			var dataSectionData = dataSection.cgats17_data_section_dataCollection[0];
			// The color space must be resolved before the channel search. Example: header "XYZ "
			// with fields SAMPLE_ID, LAB_L, LAB_A, LAB_B resolves to "LAB ", and the next call
			// returns 1.
			defaultColorSpace = GetSupportedDefaultColorSpace(dataSectionData.data_format.field_infoCollection, defaultColorSpace);
			// Channels are assumed adjacent: with index 1, Lab reads columns 1, 2 and 3, and CMYK
			// would read four columns from the index.
			var firstChannelIndex = GetIndexOfFirstChannel(dataSectionData.data_format.field_infoCollection, defaultColorSpace);

			foreach (tr row in dataSectionData.table.trCollection)
			{
				var fieldCollection = row.tdCollection;
				Color newColor;

				if (defaultColorSpace == CgatsRgbColorSpace || defaultColorSpace == string.Empty) // Blank default is treated as RGB.
				{
					// Convert.ToByte parses with the current culture and accepts 0 to 255 only;
					// "256" throws OverflowException and "12.5" throws FormatException, aborting
					// the whole read.
					var r = Convert.ToByte(fieldCollection[firstChannelIndex].Value);
					var g = Convert.ToByte(fieldCollection[firstChannelIndex + 1].Value);
					var b = Convert.ToByte(fieldCollection[firstChannelIndex + 2].Value);

					newColor = _colorFactory.CreateFromSrgb(ColorValueGenerated.No, r, g, b);
				}
				else if (defaultColorSpace == CgatsLabColorSpace)
				{
					// Parsed through the culture converter, unlike the RGB branch, and tagged with
					// the D50 illuminant, matching the D50 values the writer exports.
					var l = _cultureConverter.ToDouble(fieldCollection[firstChannelIndex].Value);
					var a = _cultureConverter.ToDouble(fieldCollection[firstChannelIndex + 1].Value);
					var b = _cultureConverter.ToDouble(fieldCollection[firstChannelIndex + 2].Value);

					newColor = _colorFactory.CreateFromLab(
						ColorValueGenerated.No,
						IlluminantStateTracker.DefaultD50Illuminant,
						l, a, b);
				}
				else if (defaultColorSpace == CgatsCmykColorSpace)
				{
					// CMYK needs four consecutive columns from the first channel.
					var c = _cultureConverter.ToDouble(fieldCollection[firstChannelIndex].Value);
					var m = _cultureConverter.ToDouble(fieldCollection[firstChannelIndex + 1].Value);
					var y = _cultureConverter.ToDouble(fieldCollection[firstChannelIndex + 2].Value);
					var k = _cultureConverter.ToDouble(fieldCollection[firstChannelIndex + 3].Value);

					newColor = _colorFactory.CreateFromCmyk(
						ColorValueGenerated.No,
						c, m, y, k);
				}
				else
				{
					throw new ApplicationException("Unsupported colorspace for Cgats palette generation.");
				}

				// The name always comes from column 0 whatever its field name; the writer puts
				// SAMPLE_ID there.
				newColor.Name = fieldCollection[0].Value;
				palette.Colors.Add(newColor);
			}
		}

		/// <summary>
		/// A header value that is already a known token wins. Otherwise fields are probed in the
		/// order Lab, RGB, CMYK, and the first found wins: a blank header with both RGB_R and LAB_L
		/// fields yields "LAB ". With none of them found, it throws, quoting the header value.
		/// </summary>
		private static string GetSupportedDefaultColorSpace(field_infoCollection fields, string colorSpace)
		{
			if (colorSpace == CgatsLabColorSpace ||
				colorSpace == CgatsRgbColorSpace ||
				colorSpace == CgatsCmykColorSpace)
				return colorSpace;

			if (GetIndexOfFirstChannel(fields, CgatsLabColorSpace) > -1)
				return CgatsLabColorSpace;

			if (GetIndexOfFirstChannel(fields, CgatsRgbColorSpace) > -1)
				return CgatsRgbColorSpace;

			if (GetIndexOfFirstChannel(fields, CgatsCmykColorSpace) > -1)
				return CgatsCmykColorSpace;

			throw new ApplicationException(string.Format("Unsupported Cgats color space {0}", colorSpace));
		}

		/// <summary>
		/// Matches field names case-insensitively: LAB_L, RGB_R or CMYK_C, depending on the space.
		/// Returns -1 for an empty field list, for no match, or on the first iteration when the
		/// space is none of the three.
		/// </summary>
		private static int GetIndexOfFirstChannel(field_infoCollection fields, string colorSpace)
		{
			for (var fieldIndex = 0; fieldIndex < fields.Count; fieldIndex++)
			{
				if (colorSpace == CgatsLabColorSpace)
				{
					if (fields[fieldIndex].name.ToUpper() == "LAB_L")
					{
						return fieldIndex;
					}
				}
				else if (colorSpace == CgatsRgbColorSpace)
				{
					if (fields[fieldIndex].name.ToUpper() == "RGB_R")
					{
						return fieldIndex;
					}
				}
				else if (colorSpace == CgatsCmykColorSpace)
				{
					if (fields[fieldIndex].name.ToUpper() == "CMYK_C")
					{
						return fieldIndex;
					}
				}
				else
				{
					return -1;
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns an empty list for a null document or one with no data sections, otherwise a list
		/// with exactly one palette.
		/// </summary>
		private IList<Palette> ConvertFromDoc(cgats17 cgatsDoc, PaletteTypes paletteType)
		{
			var palettes = new List<Palette>();
			if (cgatsDoc == null || cgatsDoc.cgats17_data_sectionCollection.Count == 0)
				return palettes;

			var newPalette = GetInitialPalette(cgatsDoc.cgats17_preamble, paletteType);
			palettes.Add(newPalette);
			var dataSection = cgatsDoc.cgats17_data_sectionCollection[0];
			ConvertPaletteFromDoc(dataSection, newPalette);

			return palettes;
		}
		#endregion

		#region From WelroLio palette.

		/// <summary>
		/// The debug flag is read once at type load, so a later change to the log level does not
		/// affect the skip messages.
		/// </summary>
		private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		private static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;

		/// <summary>
		/// The four exported columns. Their count also becomes number_of_fields, and their 1-based
		/// index becomes each field's pos.
		/// </summary>
		private static readonly string[] DataFormatFields = new[] { "SAMPLE_ID", "LAB_L", "LAB_A", "LAB_B" };

		/// <summary>
		/// Fills the single data section header: one manufacturer, the export comment, and the
		/// quark_format block the reader later reads its default color space from.
		/// </summary>
		private static void AddHeaderInfo(cgats17_data_section dataSection, string baseFileName)
		{
			var header = dataSection.cgats17_data_section_header;

			var manufacturer = new manufacturer();
			header.manufacturerCollection.Add(manufacturer);

			manufacturer.Value = "LANSADEX";
			header.comment = Resources.Cgats_Quark_export_comment;

			var quarkFormat = header.quark_format;
			// Next(65536) gives 0 to 65535, formatted as four uppercase hex digits; 255 becomes
			// "00FF". A new Random per call means each export usually gets a different identifier.
			var randomGenerator = new Random();
			var randomId = string.Format("{0:X4}", randomGenerator.Next(65536));
			quarkFormat.library_identifier.Value = randomId;

			// Declaring Lab here makes the reader take its Lab branch when this file is imported.
			quarkFormat.default_color_space.Value = CgatsLabColorSpace;
			quarkFormat.color_usage_recommendation.Value = "1";
			// Example: palette name "Spring" gives "Spring.cui".
			quarkFormat.ui_spec.Value = baseFileName + ".cui";
		}

		/// <summary>
		/// Adds one data block: the field list, then one row per convertible color, then the set
		/// count.
		/// </summary>
		private static void ConvertPaletteToData(Palette palette,
			IPaletteExportSettings convertSettings,
			cgats17_data_section dataSection)
		{
			var dataSectionData = new cgats17_data_section_data();
			dataSection.cgats17_data_section_dataCollection.Add(dataSectionData);
			// Always "4", since every written row has a name plus L, a and b.
			dataSectionData.number_of_fields.Value = DataFormatFields.Length.ToString();

			var dataFormat = dataSectionData.data_format;

			// Assigned to Col1..Col4 initially.
			for (var counter = 1; counter <= DataFormatFields.Length; counter++)
			{
				var fieldInfo = new field_info
				                	{
				                		pos = counter.ToString(),
				                		name = DataFormatFields[counter - 1]
				                	};
				dataFormat.field_infoCollection.Add(fieldInfo);
			}

			var table = dataSectionData.table;

			// With Bridged export each color is replaced by its BridgedColor, which may be null.
			var useBridged = convertSettings.ColorExportType == ColorExportTypes.Bridged;

			foreach (var decoratedColor in palette.Colors)
			{
				// The row and its first cell are built before the null check, but a skipped row is
				// never added to the table.
				var row = new tr();
				var fieldInfo = new td();
				row.tdCollection.Add(fieldInfo);

				var color = useBridged ? decoratedColor.BridgedColor : decoratedColor;
				if (color == null)
				{
					if (IsLogDebugEnabled)
					{
						Log.DebugFormat("Cannot convert color [{0}] to Cgats format, will be skipped for export.", decoratedColor.DisplayName); 
					}
					continue;
				}

				table.trCollection.Add(row);
				fieldInfo.Value = color.Name;
				fieldInfo = new td();
				row.tdCollection.Add(fieldInfo);
				// Values are D50 Lab with six decimals in the invariant culture; L 53.2408 is
				// written as "53.240800", so the output does not depend on the machine's decimal
				// separator.
				var colorLab = color.AutoColorValues.D50Lab;
				fieldInfo.Value = string.Format(CultureInfo.InvariantCulture, "{0:0.000000}", colorLab.L);
				fieldInfo = new td();
				row.tdCollection.Add(fieldInfo);
				fieldInfo.Value = string.Format(CultureInfo.InvariantCulture, "{0:0.000000}", colorLab.A);
				fieldInfo = new td();
				row.tdCollection.Add(fieldInfo);
				fieldInfo.Value = string.Format(CultureInfo.InvariantCulture, "{0:0.000000}", colorLab.B);
			}
			// The set count is the number of rows written, which leaves out the skipped colors.
			dataSectionData.number_of_sets.Value = table.trCollection.Count.ToString();
		}

		/// <summary>
		/// Builds a complete document: the version attributes, the preamble, then exactly one data
		/// section.
		/// </summary>
		private static cgats17 ConvertFromPalette(Palette palette, IPaletteExportSettings convertSettings)
		{
			const string Version = Version1;

			var cgats17 = new cgats17
			              	{
			              		std_version = Version,
			              		dtd_version = Version
			              	};

			var preamble = cgats17.cgats17_preamble;
			preamble.standard.Value = "CGATS.17";

			var createdDate = DateTime.Now;
			preamble.originator.Value = string.Format(Resources.Cgats_Quark_export_copyright_format,
				createdDate.Year);
			preamble.file_descriptor.Value = palette.Name;
			//"yyyy-MM-dd HH:mm:ss zz00" is a format that supports the supplied sample "2008-12-12 12:26:17 -0500".
			var formattedCreatedDate = createdDate.ToString("yyyy-MM-dd HH:mm:ss zz00");
			// The same string goes to both the date attribute and the element text; the reader
			// parses the text.
			preamble.created.date = formattedCreatedDate;
			preamble.created.Value = formattedCreatedDate;

			var dataSection = new cgats17_data_section();
			cgats17.cgats17_data_sectionCollection.Add(dataSection);

			AddHeaderInfo(dataSection, palette.Name);
			ConvertPaletteToData(palette, convertSettings, dataSection);
   
			return cgats17;
		}
		#endregion

		#region Implementation of ICgatsPaletteConverter

		/// <summary>
		/// The result has at most one palette; see ConvertFromDoc for the empty cases.
		/// </summary>
		public IList<Palette> ReadFromFile(string fileName, PaletteTypes paletteType)
		{
			var cgatsDoc = _serializer.ReadDocument(fileName);
			return ConvertFromDoc(cgatsDoc, paletteType);
		}

		/// <summary>
		/// Converts first, so a conversion exception leaves the file untouched by this method.
		/// </summary>
		public void WritePaletteToFile(Palette palette, string fileName, IPaletteExportSettings exportSettings)
		{
			var cgatsDoc = ConvertFromPalette(palette, exportSettings);
			_serializer.WriteDocument(cgatsDoc, fileName);
		}
		#endregion
	}

	/// <summary>
	/// This class implements specific serialization for creation of Cgats palettes;
	///  to accommodate the custom declaration.
	/// </summary>
	public class CgatsPaletteWriter : IPaletteXmlWriter
	{
		/// <summary>
		/// Writes the XML declaration and doctype, then lets the serializer write the root element
		/// after them.
		/// </summary>
		public void WriteDocument<T>(XmlSerializer serializer, T doc, Stream stream)
		{
			// Compact UTF-8 output with no indentation or inserted line breaks.
			var settings = new XmlWriterSettings
			               	{
			               		Indent = false,
			               		Encoding = System.Text.Encoding.UTF8,
			               		NewLineChars = ""
			               	};

			// With the default settings, disposing the writer flushes it but leaves the caller's
			// stream open.
			using (var w = XmlWriter.Create(stream, settings))
			{
				// Drop in the custom declaration first; then continue on with writing the
				//  document with the namespace stuff.
				w.WriteDocType("cgats17", null, @"cgats_data.dtd", null);

				// Mapping an empty prefix to an empty namespace stops XmlSerializer from adding
				// its default xsi and xsd declarations to the root.
				var ns = new XmlSerializerNamespaces();
				ns.Add("", "");
				serializer.Serialize(w, doc, ns);
			}
		}
	}
}
