using System;
using System.Collections.Generic;
using System.Windows.Media;

using WelroLio.Core.Utility;
using WelroLio.Core.Bridging;

namespace WelroLio.Core.ColorObjects
{
    /// <summary>
    /// Enumeration of supported modes of instrument when measuring color values, as defined by 
    /// SPECIFICATION FOR COMMON FILE FORMAT (CxF3), v1.03 from CxF Web site http://www.cexcolor.org/.
    /// </summary>
    public enum MeasurementGeometries
    {
        /// <summary>
        /// Zero means no geometry was recorded.
        /// </summary>
        NotSet = 0,
        /// <summary>
        /// Sampling geometry: spherical including the specular component.
        /// </summary>
        SphericalSpecularIncluded = 1,
        /// <summary>
        /// Sampling geometry: spherical excluding the specular component.
        /// </summary>
        SphericalSpecularExcluded = 2,
        /// <summary>
        /// Illumination geometry: 0°, 45°; Viewing: 45°, 0°.
        /// </summary>
        ZeroFortyFive = 3,
        /// <summary>
        /// Illumination geometry: 45°, 0°; Viewing: 0°, 45°.
        /// </summary>
        FortyFiveZero = 4,
        /// <summary>
        /// Multi angle.
        /// </summary>
        MultiAngle = 5,
        /// <summary>
        /// Other type
        /// </summary>
        Other = 6
    }

    /// <summary>
    /// Enumeration of available UV Filter settings.
    /// </summary>
    public enum MeasurementUVFilters
    {
        /// <summary>
        /// Zero means no UV filter setting was recorded.
        /// </summary>
        NotSet = 0,
        /// <summary>
        /// UV Filter Included
        /// </summary>
        UVFilterIncluded = 1,
        /// <summary>
        /// UV Filter Excluded
        /// </summary>
        UVFilterExcluded = 2,
        /// <summary>
        /// UV Filter Calibrated
        /// </summary>
        UVFilterCalibrated = 3,
        /// <summary>
        /// Polarized
        /// </summary>
        Polarized = 4
    }

    /// <summary>
    /// Observer angle in degrees, so the numeric value is meaningful: Two is 2 degrees and Ten is
    /// 10 degrees.
    /// </summary>
    public enum ObserverTypes
    {
        /// <summary>
        /// Minus one marks unset, since zero is not used as a sentinel here.
        /// </summary>
        NotSet = -1,
        Two = 2,
        Ten = 10,
        /// <summary>
        /// A custom color matching function is used instead of a standard observer.
        /// </summary>
        Custom_CMF = 99
    }

    /// <summary>
    /// Enumeration of spectral measurement sampling types.
    /// </summary>
    public enum SpecMeasurementTypes
    {
        /// <summary>
        /// Not set.
        /// </summary>
        NotSet = 0,
        /// <summary>
        /// Reflectance.
        /// </summary>
        Reflectance = 1,
        /// <summary>
        /// Direct transmittance.
        /// </summary>
        DirectTransmittance = 2,
        /// <summary>
        /// Total transmittance.
        /// </summary>
        TotalTransmittance = 3,
        /// <summary>
        /// Emissive.
        /// </summary>
        Emissive = 4
    }

    /// <summary>
    /// Enumeration of possible illuminant types, as defined from CxF Web site 
    /// http://www.cexcolor.org/.
    /// </summary>
    public enum IlluminantTypes
    {
        /// <summary>
        /// Zero means no illuminant was recorded.
        /// </summary>
        NotSet = 0,
        /// <summary>
        /// CIE Illuminant A.
        /// </summary>
        A = 1,
        /// <summary>
        /// CIE Illuminant B.
        /// </summary>
        B = 2,
        /// <summary>
        /// CIE Illuminant C.
        /// </summary>
        C = 3,
        /// <summary>
        /// CIE Illuminant D50.
        /// </summary>
        D50 = 4,
        /// <summary>
        /// CIE Illuminant D55.
        /// </summary>
        D55 = 5,
        /// <summary>
        /// CIE Illuminant D60.
        /// </summary>
        D60 = 6,
        /// <summary>
        /// CIE Illuminant D65.
        /// </summary>
        D65 = 7,
        /// <summary>
        /// CIE Illuminant D75.
        /// </summary>
        D75 = 8,
        /// <summary>
        /// CIE Illuminant E.
        /// </summary>
        E = 9,
        /// <summary>
        /// CIE Illuminant F2.
        /// </summary>
        F2 = 10,
        /// <summary>
        /// CIE Illuminant F3.
        /// </summary>
        F3 = 11,
        /// <summary>
        /// CIE Illuminant F7.
        /// </summary>
        F7 = 12,
        /// <summary>
        /// CIE Illuminant F9.
        /// </summary>
        F9 = 13,
        /// <summary>
        /// CIE Illuminant F10.
        /// </summary>
        F10 = 14,
        /// <summary>
        /// CIE Illuminant F11.
        /// </summary>
        F11 = 15,
        /// <summary>
        /// CIE Illuminant F12.
        /// </summary>
        F12 = 16,
        /// <summary>
        /// Illumuinant value 9300.
        /// </summary>
        _9300 = 17,
        /// <summary>
        /// Illuminant TL84.
        /// </summary>
        TL84 = 18,
        /// <summary>
        /// Illuminant TL83.
        /// </summary>
        TL83 = 19,
        /// <summary>
        /// Ultralume 30
        /// </summary>
        UL30 = 20,
        /// <summary>
        /// Ultralume 35
        /// </summary>
        UL35 = 21,
        /// <summary>
        /// Ultralume 50
        /// </summary>
        UL50 = 22,
        /// <summary>
        /// Illuminant given by spectral data rather than by a named standard.
        /// </summary>
        Spectral = 23,
        /// <summary>
        /// Custom defined illuminant.
        /// </summary>
        Custom = 24
    }

    /// <summary>
    /// Enumeration of known Zenvira palette status values.
    /// </summary>
    public enum PaletteStatus
    {
        /// <summary>
        /// Normal palette, no unique status.
        /// </summary>
        Normal = 0,
        /// <summary>
        /// Palette has been deprecated, may not be used in new relationship data palettes.
        /// </summary>
        Deprecated = 1,
        /// <summary>
        /// Palette has been deleted, may not be used in new relationship data palettes and will be deleted
        /// after 30 days.
        /// </summary>
        Deleted = 2,
        /// <summary>
        /// Palette has expired.
        /// </summary>
        Expired = 3,
    }

    /// <summary>
    /// Enumeration of known Zenvira palette types.
    /// </summary>
    public enum PaletteTypes
    {
        /// <summary>
        /// Zero means the palette type was not assigned.
        /// </summary>
        NotSet = 0,
        /// <summary>
        /// System palette.
        /// </summary>
        System = 1,
        /// <summary>
        /// Palette is bridge info provider for particular index in master list.
        /// </summary>
        DefaultBridge = 2,
        /// <summary>
        /// Palette is relationship between color names across Zenvira and other palettes.
        /// </summary>
        RelationsPalette = 3,
        /// <summary>
        /// Palette is search results from other palette(s).
        /// </summary>
        SearchResult = 4,
        /// <summary>
        /// Palette is color value simulation.
        /// </summary>
        Simulation = 5,
        /// <summary>
        /// Palette is being used as temporary color data source.
        /// </summary>
        Temporary = 6,
        /// <summary>
        /// Palette is derived from device measurements.
        /// </summary>
        Device = 7,
        /// <summary>
        /// Derived from image(s).
        /// </summary>
        Image = 8,
        /// <summary>
        /// User-created.
        /// </summary>
        User = 9,
        /// <summary>
        /// Bridge palette that was generated rather than supplied as a default bridge.
        /// </summary>
        GeneratedBridge = 10
    }

    /// <summary>
    /// Enumeration of known palette origins.
    /// </summary>
    public enum PaletteOrigins
    {
        /// <summary>
        /// Not set.
        /// </summary>
        NotSet = 0,
        /// <summary>
        /// Provided by system.
        /// </summary>
        SystemProvided = 1,
        /// <summary>
        /// Created by user.
        /// </summary>
        UserCreated = 2,
        /// <summary>
        /// Downloaded from a source.
        /// </summary>
        Downloaded = 3
    }

    /// <summary>
    /// Enumeration of known palette binary data formats.
    /// </summary>
    public enum PaletteBinaryDataFormats
    {
        /// <summary>
        /// Not set.
        /// </summary>
        NotSet = 0,
        /// <summary>
        /// ICC profile.
        /// </summary>
        Profile = 1,
        /// <summary>
        /// Common file format 3 (XML).
        /// </summary>
        Cxf3 = 2,
        /// <summary>
        /// Common file format 3 (compressed).
        /// </summary>
        Cxf3Compressed = 3,
        /// <summary>
        /// Color specs binary (AMS spec which includes all info for InstantZENVIRA)
        /// </summary>
        ColorSpecs = 4
    }

    /// <summary>
    /// Enumeration of known palette cover data formats.
    /// </summary>
    public enum PaletteCoverDataFormats
    {
        /// <summary>
        /// Not set.
        /// </summary>
        NotSet = 0,
        /// <summary>
        /// Image format (png, jpg, bmp)
        /// </summary>
        Image = 1,
        /// <summary>
        /// Pdf format
        /// </summary>
        Pdf = 2
    }

    /// <summary>
    /// Progress of an operation such as loading color file data.
    /// </summary>
    public enum OperationStatuses
    {
        /// <summary>
        /// Zero means no status has been assigned; this differs from NotStarted.
        /// </summary>
        NotSet = 0,
        NotStarted = 1,
        Started = 2,
        Completed = 3
    }

    /// <summary>
    /// Enumeration of source data origin types.
    /// </summary>
    public enum SourceDataOriginTypes
    {
        /// <summary>
        /// Not set.
        /// </summary>
        NotSet = 0,
        /// <summary>
        /// Image.
        /// </summary>
        Image = 1,
        /// <summary>
        /// Measurement device.
        /// </summary>
        MeasurementDevice = 2
    }

    /// <summary>
    /// Interface for a model that has a name, object identifier, and 
    /// availability flag.
    /// </summary>
    public interface IPalette : INamedBridgeItem, IAttributeContainer, ICloneable
    {
        #region Properties

        #region Palette Attributes

        /// <summary>
        /// Where the palette came from: system provided, user created or downloaded.
        /// </summary>
        PaletteOrigins PaletteOrigin { get; set; }

        /// <summary>
        /// Role of the palette, such as system, bridge, search result or user.
        /// </summary>
        PaletteTypes PaletteType { get; set; }

        /// <summary>
        /// Flag indicating if name of palette starts with "ZENVIRA " (including space).
        /// </summary>
        bool NameStartsWithZenvira { get; }

        /// <summary>
        /// Name of palette prefixed by name of item it is bridge to if it has one, else
        /// same as <seealso cref="Name"/> if no bridge to item exists.
        /// </summary>
        string NameWithBridgeToItem { get; }

        /// <summary>
        /// Short name used to disinguish palette from others. Set even if it is same as <see cref="Name"/>.
        /// </summary>
        string ShortName { get; set; }

        /// <summary>
        /// Human readable description of the palette and its usage.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// The name of the company that owns the palette.
        /// </summary>
        string CompanyName { get; set; }

        /// <summary>
        /// Date palette was originally created.
        /// </summary>
        DateTime CreatedDate { get; set; }

        /// <summary>
        /// Date palette was last modified.
        /// </summary>
        DateTime ModifiedDate { get; set; }

        /// <summary>
        /// Unsed. Historically used for column view from PalletUtility.
        /// </summary>
        int Columns { get; set; }

        /// <summary>
        /// TPM Version number of palette data as specified in the Zenvira_Live metadata. 
        /// </summary>
        int VersionNumber { get; set; }

        /// <summary>
        /// Derived from the Zenvira_Live metadata and indicates the status of lifecycle for colors in that palette.
        /// </summary>
        PaletteStatus Status { get; set; }

        /// <summary>
        /// Identifier of the palette in an external source, kept apart from ObjectId.
        /// </summary>
        string ExternalObjectId { get; set; }

        #endregion

        #region Colors

        /// <summary>
        /// Get the number of colors in the palette, as reported by the metadata
        /// supplied.
        /// </summary>
        int ColorCount { get; set; }

        /// <summary>
        /// Colors in palette. This will be non-null with zero <see cref="Count"/> even
        /// if palette was not deserialized with color data.
        /// </summary>
        PaletteColorList Colors { get; }

        /// <summary>
        /// Flag indicating if <see cref="Colors"/> has been populated with values.
        /// </summary>
        bool HasColors { get; }

        /// <summary>
        /// Sort the <see cref="Colors"/> collection using a custom comparer which takes two
        /// <see cref="IColor"/> objects as inputs.
        /// </summary>
        /// <param name="sortAction">Comparer that takes two IColor objects as arguments.</param>
        void SortColors(Comparison<IColor> sortAction);

        /// <summary>
        /// Unload colors from memory, caching data to pointer file if needed.
        /// </summary>
        /// <param name="shouldUnloadTintsOnly">Flag indicating if request is to only unload tint color percentages from memory.</param>
        void UnloadColors(bool shouldUnloadTintsOnly);

        #endregion

        #region Color Pages

        /// <summary>
        /// Get list of color pages in palette.
        /// </summary>
        IList<IColorPage> ColorPages { get; }

        /// <summary>
        /// Flag indicating if palette has one or more <see cref="IColorPage"/>'s.
        /// </summary>
        bool HasColorPages { get; }
        
        /// <summary>
        /// Add color page to palette's <see cref="ColorPages"/> collection.
        /// </summary>
        /// <param name="colorPage">Color page to add.</param>
        void AddColorPage(IColorPage colorPage);

        #endregion

        #region Colors Binary Data (Color Book File)

        /// <summary>
        /// Compressed binary data representing color values (in CxF3 or other formats) and
        /// possibly swatch art.
        /// </summary>
        byte[] ColorFileData { get; }

        /// <summary>
        /// Format of binary <see cref="ColorFileData"/>.
        /// </summary>
        PaletteBinaryDataFormats ColorFileDataFormat { get; }

        /// <summary>
        /// Set compressed binary data and format that represents color values and possibly
        /// swatch art for colors in palette.
        /// </summary>
        /// <param name="value">Compressed data.</param>
        /// <param name="format">Format of data.</param>
        void SetColorFileData(byte[] value, PaletteBinaryDataFormats format);

        /// <summary>
        /// Flag indicating if <see cref="ColorFileData"/> has been populated with data.
        /// </summary>
        bool HasColorFileData { get; }

        /// <summary>
        /// Current load status of color file data.
        /// </summary>
        OperationStatuses ColorFileDataLoadStatus { get; set; }

        /// <summary>
        /// Unload color file data from memory, caching data to pointer file if needed.
        /// </summary>
        void UnloadColorFileData();

        #endregion

        #region Ink Conditions

        /// <summary>
        /// Get/set conditions for those colors that are ink-oriented.
        /// </summary>
        DisplayGamutConditionsSet DisplayGamutConditions { get; set; }

        #endregion

        #region Misc Palette Fields From Digital Bridge's Database Based Pallette Model

        /// <summary>
        /// If this is positive, then this is the id of the palette within the Bridge's
        /// SQLite database (the palette.PK column).
        /// </summary>
        int AdobeBookId { get; set; }

        /// <summary>
        /// Local file path for color and/or cover data. Relative to master data path.
        /// </summary>
        string LocalDataFilePath { get; set; }

        #endregion

        #region Color Load Status

        /// <summary>
        /// Get load status for colors in palette.
        /// </summary>
        ColorLoadOperationStatuses ColorsLoadedStatus { get; set; }

        /// <summary>
        /// Flag indicating if <see cref="ColorsLoadedStatus"/> is either
        /// <see cref="ColorLoadOperationStatuses.PartialCountOnly"/> or
        /// <see cref="ColorLoadOperationStatuses.FullColorLoad"/>.
        /// </summary>
        bool AreColorsAtLeastPartiallyLoaded { get; }

        #endregion

        #region Cloning/Converting Backup/Metadata Fields

        /// <summary>
        /// For a user palette, get PK of Adobe palette it was converted from.
        /// <para/>
        /// On conversion to a deserialized palette, gets ObjectId of Adobe palette(s) it was converted
        /// from.
        /// </summary>
        string[] OriginalPaletteObjectIds { get; set; }

        /// <summary>
        /// Object ID of the context palette (a relationship palette) that this palette
        /// was cloned from, if it was so cloned.
        /// </summary>
        string ContextPaletteObjectId { get; set; }

        /// <summary>
        /// Name of the context palette (a relationship palette) that this palette
        /// was cloned from, if it was so cloned.
        /// </summary>
        string ContextPaletteName { get; set; }

        #endregion

        #region Cover Data

        /// <summary>
        /// Compressed binary data representing swatch art for colors in source image with color count
        /// corresponding to grid of swatches.
        /// </summary>
        byte[] HorizontalCoverData { get; }

        /// <summary>
        /// Format of binary <see cref="HorizontalCoverData"/>.
        /// </summary>
        PaletteCoverDataFormats HorizontalCoverDataFormat { get; }

        /// <summary>
        /// Set compressed binary data and format that represents swatch art for colors in source image.
        /// </summary>
        /// <param name="value">Compressed data.</param>
        void SetHorizontalCoverData(byte[] value, PaletteCoverDataFormats format);

        /// <summary>
        /// Flag indicating if <see cref="HorizontalCoverData"/> has been populated with data.
        /// </summary>
        bool HasHorizontalCoverData { get; }

        /// <summary>
        /// Image, if any, that is rendered from CoverImage binary data; <see cref="ColorFileData"/>.
        /// </summary>
        ImageSource HorizontalCoverImage { get; set; }

        #endregion

        #region Source Data

        /// <summary>
        /// Compressed binary data representing source image.
        /// </summary>
        byte[] SourceImageData { get; set; }

        /// <summary>
        /// Flag indicating if <see cref="SourceImageData"/> has been populated with data.
        /// </summary>
        bool HasSourceImageData { get; }

        /// <summary>
        /// Image, if any, that is rendered from <see cref="SourceImageData"/>.
        /// </summary>
        ImageSource SourceImage { get; set; }

        /// <summary>
        /// Flag indiciating if <see cref="SourceImage"/> has been populated with image data.
        /// </summary>
        bool HasSourceImage { get; }
        #endregion

        #region Bridging

        /// <summary>
        /// Get bridge conditions that are in effect when palette is bridge object.
        /// </summary>
        BridgeConditionsSet BridgeConditions { get; set; }

        /// <summary>
        /// Object that palette is bridge to or null if it is not.
        /// </summary>
        INamedBridgeItem BridgeToItem { get; }

        /// <summary>
        /// Flag indicating if this palette has <see cref="BridgeToItem"/>.
        /// </summary>
        bool HasBridgeToItem { get; }

        /// <summary>
        /// Flag indicating if <see cref="ColorsLoadedStatus"/> object has all required info for bridging 
        /// this color.
        /// <para/>
        /// Bridge info can be complete when colors are partially loaded is the name of this bridge
        /// is sufficient to specify color matches. For example, if bridging palette is a user palette,
        /// then bridge info is complete when bridge name is loaded even if colors are not loaded. Only
        /// when bridge name is specified by ConnectColor.dat or only when colors have been loaded
        /// and bridges are sought should bridge info be considered incomplete.
        /// </summary>
        bool IsBridgeInfoComplete { get; set; }

        /// <summary>
        /// Compressed binary data about IPalette object this palette is bridged to.
        /// </summary>
        byte[] BridgeToItemBinaryData { get; }

        /// <summary>
        /// Format of <see cref="BridgeToItemBinaryData"/>.
        /// </summary>
        PaletteBinaryDataFormats BridgeToItemBinaryDataFormat { get; }

        /// <summary>
        /// Set compressed binary data and format that represents item this item is bridged to.
        /// </summary>
        /// <param name="value">Compressed data.</param>
        /// <param name="format">Format of data.</param>
        void SetBridgeToItemBinaryData(byte[] value, PaletteBinaryDataFormats format);

        /// <summary>
        /// Flag indicating if <see cref="BridgeToItemBinaryData"/> has been populated with data.
        /// </summary>
        bool HasBridgeToItemBinaryData { get; }

        /// <summary>
        /// Clear <see cref="BridgeToItem"/> and render <see cref="BridgeToItemBinaryData"/> null.
        /// </summary>
        void ClearBridgeData();

        /// <summary>
        /// Flag that indicates if palette is created by invoking the bridge gen assembly interface.
        /// </summary>
        bool IsUserCreatedGeneratedBridge { get; }
        /// <summary>
        /// Flag that indicates if the palette is a user palette created by the user.
        /// </summary>
        bool IsUserCreatedUserPalette { get; }

        #endregion

        #region Misc

        /// <summary>
        /// Flag indicating if palette is a master standard.
        /// </summary>
        bool IsMasterStandard { get; set; }

        /// <summary>
        /// Flag indicating if this is a system palette.
        /// </summary>
        bool IsSystemPalette { get; }

        /// <summary>
        /// Flag indicating if this palette is from Zenvira 
        /// </summary>
        bool IsFromZenviraLive { get; }

        #endregion

        #region Expiration

        /// <summary>
        /// Values pulled from ZenviraLiveMetadata
        /// </summary>
        string Expiration { get; set; }

        /// <summary>
        /// Converted from Expiration
        /// </summary>
        DateTime ExpirationDate { get; set; }

        #endregion

        #endregion


        /// <summary>
        /// Typed clone returning an IPalette in place of the object from ICloneable.
        /// </summary>
        IPalette Clone();

        /// <summary>
        /// Flag indicating if MeasurementConditions holds any values.
        /// </summary>
        bool HasMeasurementConditions { get; }

        /// <summary>
        /// UV filter conditions under which palette colors were measured.
        /// </summary>
        IList<MeasurementUVFilters> MeasurementConditions { get; set; }

        /// <summary>
        /// Description of the latest update, in the culture named by UpdateDescriptionCulture.
        /// </summary>
        string UpdateDescription { get; set; }

        /// <summary>
        /// Version number of the latest update applied to the palette.
        /// </summary>
        int UpdateVersion { get; set; }

        /// <summary>
        /// Culture name that UpdateDescription is written in.
        /// </summary>
        string UpdateDescriptionCulture { get; set; }

        /// <summary>
        /// The colours a property filter picked when filtered is set, else all colours.
        /// </summary>
        IList<IColor> GetColors(bool filtered);

        bool UseFilteredColors { get; set; }

        bool CanUserAddColors { get; }

        /// <summary>
        /// File version of the bridge-to item when the palette was bridged to it.
        /// </summary>
        string BridgeToItemOriginalFileVersion { get; set; }
    }
}
