using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Media;
using WelroLio.Core.Bridging;
using WelroLio.Core.Utility;


namespace WelroLio.Core.ColorObjects
{
	/// <summary>
	/// Serializable palette of colors, pages, cover and bridge data; many properties live in the
	/// Attributes dictionary so they persist under fixed key names.
	/// </summary>
	[Serializable]
	public class Palette : NamedIdentifiedObjectBase, IPalette, INotifyPropertyChanged
	{
		public static class PaletteAttributes
		{
			// These must not change - the names are persisted to disk.
			public const string ContextPaletteObjectId = "ContextPaletteObjectId";
			public const string ContextPaletteName = "ContextPaletteName";
			public const string ModifiedDate = "ModifiedDate";
			public const string IsMasterStandard = "IsMasterStandard";
			public const string PaletteExpiration = "PaletteExpiration";
			public const string PaletteStatus = "PaletteStatus";
			public const string AdobeBookId = "AdobeBookId";
			public const string MeasurementConditions = "MeasurementConditions";
			public const string UpdateDescription = "UpdateDescription";
			public const string UpdateVersion = "UpdateVersion";
			public const string UpdateDescriptionCulture = "UpdateDescriptionCulture";
			public const string PaletteBinaryDataFormat = "PaletteBinaryDataFormat";
			public const string LastPrintedDate = "LastPrintedDate";
			public const string LastMeasuredDate = "LastMeasuredDate";
		}

		public PaletteOrigins PaletteOrigin { get; set; }
		public PaletteTypes PaletteType { get; set; }

		#region Name and Name-based properties

		/// <summary>
		/// Setting Name also overwrites ShortName, so assign ShortName after Name if it must
		/// differ.
		/// </summary>
		public override string Name
		{
			get => base.Name;
			set
			{
				base.Name = value;
				ShortName = value;
				NotifyPropertyChanged(nameof(Name));
			}
		}

		public bool NameStartsWithZenvira => Name.NameStartsWithZenvira();

		/// <summary>
		/// System palettes never show the bridge name, even when one is set.
		/// </summary>
		public string NameWithBridgeToItem => HasBridgeToItem && PaletteType != PaletteTypes.System
			? $"{Name} ({BridgeToItem.Name})" : Name;

		public override string ToString() => NameWithBridgeToItem;

		public string ShortName { get; set; }

		public bool NameHasZenviraPrefix => Name.NameHasZenviraPrefix();

		#endregion

		public string Description { get; set; }
		public string CompanyName { get; set; }

		public DateTime CreatedDate { get; set; }

		public DateTime ModifiedDate
		{
			// Reads through _attributes rather than Attributes so a getter never allocates the
			// dictionary; an absent key yields DateTime.MinValue.
			get => _attributes.GetValueOrDefaultWithNullCheck(PaletteAttributes.ModifiedDate, DateTime.MinValue);
			// Setting the default value removes the key instead of storing it, keeping the
			// persisted attributes small.
			set => Attributes.SetValueOrRemoveIfDefault(PaletteAttributes.ModifiedDate, value);
		}

		public void UpdateModifiedDate() => ModifiedDate = DateTime.Now;

		public int Columns { get; set; }

		// Column limits read from the palette file; the palette view shows Columns within them.
		[field: OptionalField]
		public int MinColumns { get; set; }
		[field: OptionalField]
		public int MaxColumns { get; set; }
		[field: OptionalField]
		public int ColumnStepSize { get; set; }

		// Palette files may forbid re-sorting their colours; a palette that does not say can be sorted.
		[OptionalField]
		private bool? _isSortable;
		public bool IsSortable
		{
			get => _isSortable ?? true;
			set => _isSortable = value;
		}

		[field: OptionalField]
		public bool IsSynchronized { get; set; }

		[field: OptionalField]
		public string CustomerName { get; set; }
		[field: OptionalField]
		public string CustomerNotes { get; set; }

		// Names of the bridge palettes a system palette may be bridged to, read from its file.
		[field: OptionalField]
		public string[] BridgePaletteNames { get; set; }
		public bool HasBridgePaletteNames => BridgePaletteNames != null && BridgePaletteNames.Length > 0;

		#region Relation source

		// A relation palette (harmony, variation, similar, mix) is built from one colour of another palette.
		[field: NonSerialized]
		public Color SourceColor { get; set; }
		[field: NonSerialized]
		public Palette SourcePalette { get; set; }
		// The palette holding the source colour; its browse window closes with it.
		[field: NonSerialized]
		public Palette SourceColorParentPalette { get; set; }

		#endregion

		#region Editing rights

		// Shipped, bridge, generated and view-only palettes cannot be changed by the user.
		public bool IsReadOnly => PaletteType == PaletteTypes.System || PaletteType == PaletteTypes.DefaultBridge
			|| PaletteType == PaletteTypes.GeneratedBridge || PaletteType == PaletteTypes.RelationsPalette
			|| PaletteType == PaletteTypes.SearchResult || PaletteType == PaletteTypes.Simulation;

		// Set on a device palette whose measurements cannot be cleared on the device.
		[OptionalField]
		private bool _areAllColorsReadOnly;
		public bool AreAllColorsReadOnly
		{
			get => _areAllColorsReadOnly;
			set
			{
				_areAllColorsReadOnly = value;
				NotifyPropertyChanged(nameof(AreAllColorsReadOnly));
			}
		}

		public bool CanUserAddColors => !IsReadOnly;

		// Measurements and other colours the program adds itself.
		public bool CanSystemAddColors => !IsReadOnly && !AreAllColorsReadOnly;

		#endregion

		#region Change notification

		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		protected void NotifyPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		// Tells the views that the colours' shown values changed (illuminant, display profile, bridge).
		public void NotifyColorChanged()
		{
			NotifyPropertyChanged(nameof(Colors));
		}

		#endregion

		#region Filtered colours

		// The colours a property filter picked out of the palette; the views show them while
		// UseFilteredColors is set.
		[NonSerialized]
		private IList<IColor> _filteredColors;
		public IList<IColor> FilteredColors => _filteredColors ?? (_filteredColors = new List<IColor>());

		[NonSerialized]
		private bool _useFilteredColors;
		public bool UseFilteredColors
		{
			get => _useFilteredColors;
			set
			{
				_useFilteredColors = value;
				NotifyPropertyChanged(nameof(UseFilteredColors));
			}
		}

		public void ResetFilteredColors()
		{
			FilteredColors.Clear();
		}

		/// <summary>
		/// The colours the filter picked when filtered is set, else all colours.
		/// </summary>
		public IList<IColor> GetColors(bool filtered) => filtered ? FilteredColors : Colors;

		#endregion

		public int VersionNumber { get; set; }

		// It's useful to have a string exposed without going through Microsoft's horribly-slow
		// Guid.ToString() methods, which can clock in at 100x slower than ToStringAllCapsWithoutBraces()
		public string ExternalObjectId { get; set; }	// RemoteGuidString or BridgeSharedGuidString

		// _colorCount and _colors can be out-of-sync if the colors aren't yet loaded. This allows access
		// to the true _colorCount without accessing _colors and thus forcing them to load.
		[NonSerialized]
		private int _colorCount;
		public int ColorCount
		{
			// Once any colors are loaded the live list count wins over the stored _colorCount, so
			// a value assigned here is ignored until colors are unloaded.
			get => AreColorsAtLeastPartiallyLoaded ? Colors.Count : _colorCount;
			set => _colorCount = value;
		}

		private PaletteColorList _colors;
		// Warning: Do NOT serialize ColorPages! It would just duplicate all the colors in the Colors list, bloating serialization!
		[NonSerialized]
		private IList<IColorPage> _colorPages;

		/// <summary>
		/// Lazily creates an empty list on first access, so reading Colors never returns null but
		/// does allocate.
		/// </summary>
		public PaletteColorList Colors => _colors ?? GenerateColors();

		private PaletteColorList GenerateColors()
		{
			return _colors = new PaletteColorList();
		}

		/// <summary>
		/// Checks the field directly so asking does not create the list.
		/// </summary>
		public bool HasColors => _colors != null && _colors.Count > 0;

		/// <summary>
		/// Index of the colour to select when the palette is next shown.
		/// </summary>
		public int InitialSelectionIndex { get; set; }

		public void SortColors(Comparison<IColor> sortAction)
		{
			// Use List<T>.Sort (inside PaletteColorList.Sort) to get an unstable, but more efficient sort.
			Colors.Sort(sortAction);
		}

		/// <summary>
		/// Locks on this, matching FindOriginalPaletteObjectIds and ClearBridgeData, so unloading
		/// does not race with reading the color list.
		/// </summary>
		public void UnloadColors(bool shouldUnloadTintsOnly)
		{
			lock (this)
			{
				if (shouldUnloadTintsOnly)
				{
					// Remove tints from the solid colors.
					if (HasColors)
						foreach (var color in _colors)
							color.UnloadTints();

					// _colors will still be populated with solid colors, so we'll still want to do these things.
					ColorsLoadedStatus = HasColors ? ColorLoadOperationStatuses.CompletedSolidsOnly : ColorLoadOperationStatuses.NotStarted;
				}
				else
				{
					// Must run before _colors is cleared, because FindOriginalPaletteObjectIds
					// reads the colors to collect their ids.
					if (PaletteOrigin == PaletteOrigins.UserCreated)
					{
						// Load _originalPaletteObjectId into _originalPaletteObjectIds so we don't lose the reference back to the original book palette.
						_originalPaletteObjectIds = FindOriginalPaletteObjectIds();
					}

					// Remove all colors and their tints.
					_colors = null;
					// Pages hold references into _colors, so they are dropped together.
					_colorPages = null;

					// Reset the loaded status. This allows future LoadColorValuesFromPaletteData() calls, reacquiring from BridgeToItemBinaryData or similar memory or disk sources.
					ColorsLoadedStatus = ColorLoadOperationStatuses.NotStarted;

					// Clear any data that is derived from the color colors.
					DisplayGamutConditions = null;
					// Bridge completeness and binary data describe the unloaded colors, so they
					// are cleared with them.
					IsBridgeInfoComplete = false;
					SetBridgeToItemBinaryData(null, PaletteBinaryDataFormats.NotSet);
				}
			}
		}

		public IList<IColorPage> ColorPages => _colorPages ?? GenerateColorPages();

		private IList<IColorPage> GenerateColorPages()
		{
			return _colorPages = new List<IColorPage>();
		}

		public bool HasColorPages => _colorPages != null && _colorPages.Count > 0;

		public void AddColorPage(IColorPage colorPage)
		{
			ColorPages.Add(colorPage);
		}

		public byte[] ColorFileData { get; private set; }
		public PaletteBinaryDataFormats ColorFileDataFormat { get; private set; }

		/// <summary>
		/// Data and format are set together so the format always describes the bytes currently
		/// held.
		/// </summary>
		public void SetColorFileData(byte[] value, PaletteBinaryDataFormats format)
		{
			ColorFileData = value;
			ColorFileDataFormat = format;
		}

		public bool HasColorFileData => ColorFileData != null && ColorFileData.Length > 0;

		[NonSerialized]
		private OperationStatuses _colorFileDataLoadStatus;
		public OperationStatuses ColorFileDataLoadStatus
		{
			get=>_colorFileDataLoadStatus; set=> _colorFileDataLoadStatus = value;
		}

		public void UnloadColorFileData()
		{
			SetColorFileData(null, PaletteBinaryDataFormats.NotSet);
			ColorFileDataLoadStatus = OperationStatuses.NotStarted;
		}

		// Contains color spec, binary data per color, and some other conditions needed to display gamut warnings for colors.
		// If nonnull, these conditions can be presumed to be applied to all colors in the palette.
		private DisplayGamutConditionsSet _displayGamutConditions;
		public DisplayGamutConditionsSet DisplayGamutConditions
		{
			get => _displayGamutConditions; set => _displayGamutConditions = value;
		}

		public int AdobeBookId
		{
			get => _attributes.GetValueOrDefaultWithNullCheck(PaletteAttributes.AdobeBookId, 0);
			set => Attributes.SetValueOrRemoveIfDefault(PaletteAttributes.AdobeBookId, value);
		}

		[NonSerialized]
		private string _localDataFilePath;
		// Path to where the local representation of this palette is stored on disk. Intended to be an array of json files and jpegs like the bridge.
		// It is different from the path to the file we found on disk (which we are copying), if that exists, which may be outside our guid folder.
		// And it is different from the path to the user-selectable folder where they have put, via New/Copy/Duplicate a "local" version of it.
		// If null, it does not yet exist. When it is assigned, the files must be moved there.
		public string LocalDataFilePath
		{
			get => _localDataFilePath; set => _localDataFilePath = value;
		}

		[NonSerialized]
		private ColorLoadOperationStatuses _colorsLoadedStatus;
		public ColorLoadOperationStatuses ColorsLoadedStatus
		{
			get => _colorsLoadedStatus;
			set => _colorsLoadedStatus = value;
		}
		// If ColorsLoadedStatus changes, either we just loaded from the cache, or we just splatted the cache out of existence.
		// In these cases, we need to reevaluate things that may or may not already be true due to the new data.

		public bool AreColorsAtLeastPartiallyLoaded => ColorsLoadedStatus == ColorLoadOperationStatuses.CompletedSolidsOnly || ColorsLoadedStatus == ColorLoadOperationStatuses.CompletedSolidsAndTints;

		// Should only be used for User Generated Palettes
		private string[] _originalPaletteObjectIds;
		/// <summary>
		/// While colors are loaded the ids are recomputed from them and writes are ignored; the
		/// stored array is used only when nothing is loaded.
		/// </summary>
		public string[] OriginalPaletteObjectIds
		{
			// User generated palettes created from Bridge Palettes and older generic colors will have unloaded Colors without unique original palette object ids.
			// When this happens, we need to get the original palette object ids and save them. Caller will need to save XML after doing this.
			get => ColorsLoadedStatus > ColorLoadOperationStatuses.NotStarted ? FindOriginalPaletteObjectIds() : _originalPaletteObjectIds;
			set
			{
				if (ColorsLoadedStatus > ColorLoadOperationStatuses.NotStarted )
					return;
				_originalPaletteObjectIds = value;
			}
		}

		private string[] FindOriginalPaletteObjectIds()
		{
			// A context palette id takes priority and is returned alone, without touching the
			// colors.
			if (!string.IsNullOrEmpty(ContextPaletteObjectId))
				return new[] { ContextPaletteObjectId };

			lock (this)
			{
				// Colors without an original id are skipped and duplicates collapse, so a palette
				// copied from one book yields a single id.
				string[] originalPaletteObjectIds = Colors.Where(color => !string.IsNullOrEmpty(color.OriginalPaletteObjectId)).Select(color => color.OriginalPaletteObjectId).Distinct().ToArray();
				return originalPaletteObjectIds;
			}
		}

		public string ContextPaletteObjectId
		{
			get => _attributes.GetValueOrDefaultWithNullCheck<string>(PaletteAttributes.ContextPaletteObjectId, null);
			set => Attributes.SetValueOrRemoveIfDefault(PaletteAttributes.ContextPaletteObjectId, value);
		}

		//For new user palettes created from the Peak Designer, need to remember what context it was created in as the User Palette will attach itself based on context
		public string ContextPaletteName
		{
			get => _attributes.GetValueOrDefaultWithNullCheck(PaletteAttributes.ContextPaletteName, "");
			set => Attributes.SetValueOrRemoveIfDefault(PaletteAttributes.ContextPaletteName, value);
		}

		//Status was read from XML, with .Normal as the default
		public PaletteStatus Status
		{
			get
			{
				// Stored as the enum name; a missing or unparseable value falls back to Normal.
				var status = _attributes.GetValueOrDefaultWithNullCheck(PaletteAttributes.PaletteStatus, PaletteStatus.Normal.ToString());
				PaletteStatus result;
				if (!Enum.TryParse(status, out result))
					return PaletteStatus.Normal;
				return result;
			}
			set => Attributes[PaletteAttributes.PaletteStatus] = value.ToString();
		}

		//Expiration
		public string Expiration
		{
			get => _attributes.GetValueOrDefaultWithNullCheck(PaletteAttributes.PaletteExpiration, "");
			set => Attributes.SetValueOrRemoveIfDefault(PaletteAttributes.PaletteExpiration, value);
		}
		public DateTime ExpirationDate { get; set; }

		#region ***** CoverData

			// Cover data format when serialized to the Bridge cache database. Often this is JPEG.
		public byte[] HorizontalCoverData { get; private set; }
		public PaletteCoverDataFormats HorizontalCoverDataFormat { get; private set; }

		public void SetHorizontalCoverData(byte[] value, PaletteCoverDataFormats format)
		{
			HorizontalCoverData = value;
			HorizontalCoverDataFormat = format;
		}

		public bool HasHorizontalCoverData => HorizontalCoverData != null && HorizontalCoverData.Length > 0;

		// The cached image, suitable for rapid display. This typically comes from the server one time, and is persisted to the local XML cache.
		[NonSerialized]
		private ImageSource _horizontalCoverImage;
		public ImageSource HorizontalCoverImage
		{
			get => _horizontalCoverImage; set => _horizontalCoverImage = value;
		}

		#endregion

		#region ***** SourceImage

			// These are the bytes of available source image data from SpectrumLive. This can contain
			// a jpeg, a gif, or potentially a PDF. Typically we won't show this, we'll show the converted source image.
		public byte[] SourceImageData { get; set; }
		public bool HasSourceImageData => SourceImageData != null && SourceImageData.Length > 0;

		// The cached image, suitable for rapid display. This typically comes from the server one time, and is persisted to the local XML cache.
		[NonSerialized]
		private ImageSource _sourceImage;
		public ImageSource SourceImage
		{
			get => _sourceImage; set => _sourceImage = value;
		}
		public bool HasSourceImage => SourceImage != null;

		#endregion

		#region ***** Bridge

		// Everything necessary to bridge some kind of unknown colorspace palette (measured) to a known colorspace palette.
		// e.g. in Cotton Swatch Book for August 2018, this object refers to the Cotton distilled solid bridge for color 2206.
		// The palette with this object will instead have its own colors, such as 2005 C UP, defined in LAB, with no spectral data.
		// When serialized, this can be null. In this case, we satisfy the query by getting the equivalent color in the Cotton bridge itself via ToI.
		private BridgeConditionsSet _bridgeConditions;
		public BridgeConditionsSet BridgeConditions
		{
			get => _bridgeConditions; set => _bridgeConditions = value;
		}

		public INamedBridgeItem BridgeToItem => BridgeConditions?.BridgeToItem;

		public bool HasBridgeToItem => BridgeToItem != null;

		// True in the case that every single color is also loaded with its measured (raw, unbridged) source data and all bridge conditions.
		// This will only be true in the rare case where the binary data/bridge condition were able to be stored and reloaded.
		// In practice, we always end up just skipping the cache and bridging anyway, because we can't type them.
		// DO NOT attempt to persist this to XML. It will instead be persisted to a binary format (mostly meaning ints, floats, and double float strings).
		public bool IsBridgeInfoComplete { get; set; }

		// A large concatenation of many binary arrays, in a format known only to Conversion.cs.
		// If IsBridgeInfoComplete==true, then this is absolutely guaranteed to not be null.
		// Do not depend on this to remember the bridge data in our cache. Doubles (reflectance) have trouble moving between 32 and 64-bit platforms.
		// Suspected at this time to not be serializable at all to XML (Except for our fake hack base64 string trick), and to nothing else.
		private byte[] _bridgeToItemBinaryData;
		public byte[] BridgeToItemBinaryData => _bridgeToItemBinaryData;
		private PaletteBinaryDataFormats _bridgeToItemBinaryDataFormat;
		public PaletteBinaryDataFormats BridgeToItemBinaryDataFormat => _bridgeToItemBinaryDataFormat;

		public void SetBridgeToItemBinaryData(byte[] value, PaletteBinaryDataFormats format)
		{
			_bridgeToItemBinaryData = value;
			_bridgeToItemBinaryDataFormat = format;
		}

		public bool HasBridgeToItemBinaryData => _bridgeToItemBinaryData != null && _bridgeToItemBinaryData.Length > 0;

		public bool IsUserCreatedGeneratedBridge => PaletteOrigin == PaletteOrigins.UserCreated && PaletteType == PaletteTypes.GeneratedBridge;
		public bool IsUserCreatedUserPalette => PaletteOrigin == PaletteOrigins.UserCreated && PaletteType == PaletteTypes.User;

		public void ClearBridgeData()
		{
			lock (this)
			{
				_bridgeToItemBinaryData = null;
				BridgeConditions = null;
			}
		}

		#endregion

		public bool IsMasterStandard
		{
			// Stored as "True"/"False" text; ParseSupportingInt presumably also accepts numeric
			// text.
			get => _attributes.GetValueOrDefaultWithNullCheck(PaletteAttributes.IsMasterStandard, bool.FalseString).ParseSupportingInt();
			set
			{
				Attributes[PaletteAttributes.IsMasterStandard] = value.ToString();
			}
		}

		// True if this palette is a shipping system palette.
		public bool IsSystemPalette => PaletteType == PaletteTypes.System;

		public bool IsFromZenviraLive => IsSystemPalette && PaletteOrigin == PaletteOrigins.Downloaded;

		#region INamedAvailableItem interface

		/// <summary>
		/// Palettes always report themselves unavailable through this interface, unlike
		/// ProfileRecord.
		/// </summary>
		bool INamedAvailableItem.IsAvailable => false;

		#endregion

		#region INamedBridgeItem interface

		/// <summary>
		/// Only DefaultBridge palettes act as bridge palettes; every other type bridges as an
		/// ordinary palette.
		/// </summary>
		BridgeToModes INamedBridgeItem.BridgeToMode => PaletteType == PaletteTypes.DefaultBridge ? BridgeToModes.BridgePalette : BridgeToModes.Palette;

		string INamedBridgeItem.FilePath => LocalDataFilePath;
		string INamedBridgeItem.FileVersion => null;
		bool INamedBridgeItem.IsMissingOnLocalSystem { get; set; }
		// A palette is found again by its ObjectId and name, not by a file.
		ItemFileLocations INamedBridgeItem.FileLocation => ItemFileLocations.NotSet;
		string INamedBridgeItem.FileName => null;

		#endregion

		private IAttributeDictionary _attributes;
		public IAttributeDictionary Attributes => _attributes ?? GenerateAttributes();

		private IAttributeDictionary GenerateAttributes()
		{
			return _attributes = new AttributeDictionary();
		}

		public bool HasAttributes => _attributes != null && _attributes.Count > 0;

		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Deep enough that the copy's colors and pages can be edited independently: colors are
		/// cloned, pages rebuilt to point at the cloned colors, and byte arrays copied.
		/// </summary>
		public IPalette Clone()
		{
			return Clone(useColorClones: true);
		}

		/// <summary>
		/// Without colour clones the copy's colour list and pages hold the original colours.
		/// </summary>
		public IPalette Clone(bool useColorClones)
		{
			// MemberwiseClone shares every reference field, so each one that must not be shared is
			// replaced below.
			var result = (Palette)MemberwiseClone();
			// The copy starts without the original's listeners.
			result.PropertyChanged = null;

			// We also need a new _colors list as well as new frozen colors for each of our current colors.
			// Frozen colors can't be changed.
			var newColors = new Dictionary<IColor, IColor>();
			if (_colors != null)
			{
				result.GenerateColors();
				foreach (var color in Colors)
				{
					var color2 = useColorClones ? color.Clone() : color;
					// Maps old color to its clone so pages can be rewired; a page color not in
					// Colors would throw KeyNotFoundException at the lookup below.
					newColors.Add(color, color2);
					result.Colors.Add(color2);
				}
			}

			if (_colorPages != null)
			{
				result.GenerateColorPages();
				foreach (var colorPage in ColorPages)
				{
					// Copy the color page and make a new one.
					var newColorPage = colorPage.Clone();
					// The cloned page still points at the original colors, so its list is emptied
					// before adding the cloned ones.
					newColorPage.Colors.Clear();
					result.AddColorPage(newColorPage);

					foreach (var color in colorPage.Colors)
					{
						// Null page entries are kept as null so page positions are preserved.
						var newColor = (color == null) ? null : newColors[color];
						newColorPage.AddColor(newColor);
					}
				}
			}

			if (ColorFileData != null)
				result.ColorFileData = (byte[])ColorFileData.Clone();

			if (HorizontalCoverData != null)
				result.HorizontalCoverData = (byte[])HorizontalCoverData.Clone();

			if (SourceImageData != null)
				result.SourceImageData = (byte[])SourceImageData.Clone();

			if (_bridgeToItemBinaryData != null)
				result._bridgeToItemBinaryData = (byte[])_bridgeToItemBinaryData.Clone();

			if (_attributes != null)
			{
				result.GenerateAttributes();
				// A new dictionary is filled so edits to the clone's attributes do not reach the
				// original.
				result.Attributes.AddRange(Attributes);
			}

			return result;
		}

		public bool HasMeasurementConditions => !MeasurementConditions.IsNullOrEmpty();

		public IList<MeasurementUVFilters> MeasurementConditions { get; set; }

		#region Update related properties

		public string UpdateDescription
		{
			get => _attributes.GetValueOrDefaultWithNullCheck<string>(PaletteAttributes.UpdateDescription, null);
			set => Attributes.SetValueOrRemoveIfDefault(PaletteAttributes.UpdateDescription, value);
		}

		public int UpdateVersion
		{
			get => _attributes.GetValueOrDefaultWithNullCheck(PaletteAttributes.UpdateVersion, 0);
			set => Attributes.SetValueOrRemoveIfDefault(PaletteAttributes.UpdateVersion, value);
		}

		// Dates a generated bridge palette was last printed and measured, kept with its attributes.
		public DateTime LastPrintedDate
		{
			get => _attributes.GetValueOrDefaultWithNullCheck(PaletteAttributes.LastPrintedDate, DateTime.MinValue);
			set => Attributes.SetValueOrRemoveIfDefault(PaletteAttributes.LastPrintedDate, value);
		}

		public DateTime LastMeasuredDate
		{
			get => _attributes.GetValueOrDefaultWithNullCheck(PaletteAttributes.LastMeasuredDate, DateTime.MinValue);
			set => Attributes.SetValueOrRemoveIfDefault(PaletteAttributes.LastMeasuredDate, value);
		}

		public string UpdateDescriptionCulture
		{
			get => _attributes.GetValueOrDefaultWithNullCheck<string>(PaletteAttributes.UpdateDescriptionCulture, null);
			set => Attributes.SetValueOrRemoveIfDefault(PaletteAttributes.UpdateDescriptionCulture, value);
		}
		#endregion

		#region Bridge-to link state

		// Whether the palette is offered in the bridge-to list for the selected palette (BridgeStateTracker).
		// Runtime state, not stored: a palette read back is available until the tracker says otherwise.
		[NonSerialized]
		private bool? _isAvailable;
		public bool IsAvailable
		{
			get => _isAvailable ?? true;
			set
			{
				_isAvailable = value;
				NotifyPropertyChanged(nameof(IsAvailable));
			}
		}

		// Missing or Changed once the bridge-to item is looked up after load (BridgeToItemStatusDeterminer).
		[NonSerialized]
		private ItemFileStatuses _bridgeToItemStatus;
		public ItemFileStatuses BridgeToItemStatus
		{
			get => _bridgeToItemStatus;
			set
			{
				_bridgeToItemStatus = value;
				NotifyPropertyChanged(nameof(BridgeToItemStatus));
			}
		}

		// File version of the bridge-to item when the palette was bridged to it.
		[field: OptionalField]
		public string BridgeToItemOriginalFileVersion { get; set; }

		/// <summary>
		/// Links the palette to a bridge-to item under its current tolerance and lighting; the bridge
		/// info must then be generated again. The flag records the item's file version as the one
		/// the palette was bridged to (a new link, or one read from a file).
		/// </summary>
		public void SetBridgeToItem(INamedBridgeItem bridgeToItem, bool isStaticImport = false)
		{
			lock (this)
			{
				// The "none" item of the bridge-to list unlinks the palette.
				if (bridgeToItem?.BridgeToMode == BridgeToModes.None)
					bridgeToItem = null;
				var lightingSpec = BridgeConditions?.LightingSpec ?? Models.ColorSpecListModel.DefaultD50ColorSpec;
				BridgeConditions = new BridgeConditionsSet(bridgeToItem, SelectedTolerance, lightingSpec);
				IsBridgeInfoComplete = false;
				if (isStaticImport)
					BridgeToItemOriginalFileVersion = bridgeToItem?.FileVersion;
			}
			BridgeToItemStatus = ItemFileStatuses.NotSet;
			NotifyPropertyChanged(nameof(BridgeToItem));
		}

		// Tolerance the palette is bridged under; a bridge palette keeps the one it was made with.
		[OptionalField]
		private DeltaETolerance _selectedTolerance;
		public DeltaETolerance SelectedTolerance
		{
			get => BridgeConditions?.DeltaETolerance as DeltaETolerance ?? _selectedTolerance;
			set
			{
				_selectedTolerance = value;
				if (BridgeConditions != null)
					BridgeConditions = new BridgeConditionsSet(BridgeConditions.BridgeToItem, value, BridgeConditions.LightingSpec);
				NotifyPropertyChanged(nameof(SelectedTolerance));
			}
		}

		// Bridge palettes carry the conditions they were made under; other palettes follow the user's selection.
		public bool AreColorConditionsPermanent => PaletteType == PaletteTypes.DefaultBridge || PaletteType == PaletteTypes.GeneratedBridge;

		// The palettes that are bridged to the auto bridge-to item when they have no bridge-to item of their own.
		public bool IsEligibleForAutoBridgeTo => !IsSystemPalette && !AreColorConditionsPermanent && PaletteType != PaletteTypes.Simulation;

		// Only palettes that can be bridged automatically may show their bridged colours alone (as
		// the colour info panel decides); the others always show their original colours.
		public bool IsOriginalColorDisplayAllowed => !IsEligibleForAutoBridgeTo;

		#endregion

		#region Generated bridge palette

		// Percentage of colours in gamut of the bridge-to item (BridgeAccuracyCalculator), stored in the bridge file.
		[field: OptionalField]
		public int AccuracyRating { get; set; }

		[field: OptionalField]
		public bool IsEligibleForOptimization { get; set; }

		// The bridged colours before optimization, kept with a generated bridge palette.
		[field: NonSerialized]
		public Palette UnoptimizedBridgeToPalette { get; set; }

		#endregion
	}
}
