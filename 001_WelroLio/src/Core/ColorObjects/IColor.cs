using System;
using System.Collections.Generic;
using WelroLio.Core.Bridging;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ColorObjects {

    /// <summary>
    /// A palette colour, holding its measured and derived values, bridge data, tints and
    /// measurement metadata.
    /// </summary>
    public interface IColor : ICloneable, INamedIdentifiedItem, IAttributeContainer {
        /// <summary>
        /// Color description
        /// </summary>
        String Description { get; set; }
        bool HasDescription { get; }

        /// <summary>
        /// Used for search
        /// </summary>
        String Tags { get; set; }

        /// <summary>
        /// Check HasColorValues before reading ColorValues.
        /// </summary>
        IColorValueDictionary ColorValues { get; }
        ColorObjectSupport.IColorValueAutoProvider AutoColorValues { get; }
        IBridgeColorInfoAutoProvider AutoBridgeColorValues { get; }
        Color BridgedColor { get; }
        string BridgedValueDescription { get; }
        void SetFixedBridgedColorValues(Color bridgedColor, string bridgedValueDescription, string bridgedValue, bool? isOutOfGamutForBridgedColor);
        bool HasColorValues { get; }

        /// <summary>
        /// These are per-display values kept apart from ColorValues, with keys that are not saved
        /// with the palette.
        /// </summary>
        IColorDisplayValueContainer DisplayColorValues { get; }


        /// <summary>
        /// Stores additional information about the color, complementing the <c>ColorValues</c> collection.
        /// </summary>
        /// <remarks>
        /// During a color load operation, this property will only be populated for the first item loaded; the <c>LoadPosition</c> property of <c>SourceData</c> will indicate this.
        /// </remarks>
        ISourceDataContainer SourceData { get; set; }
        /// <summary>
        /// True if <c>SourceData</c> is not null, false otherwise
        /// </summary>
        bool HasSourceData { get; }

        /// <summary>
        /// Palette item's bridge definition(s).
        /// </summary>
        /// <remarks>
        /// This is needed during the palette save process.
        /// </remarks>
        IBridgeInfoDictionary BridgeInfos { get; }
        /// <summary>
        /// True if <c>BridgeInfos</c> is not null, false otherwise.
        /// </summary>
        bool HasBridgeInfos { get; }
        /// <summary>
        /// File specific key for the bridge information.  Not saved to palette file/db.
        /// </summary>
        String BridgeInfoKey { get; set; }
        /// <summary>
        /// The bridge info key is file specific and is not saved, so it must be rebuilt after a
        /// load.
        /// </summary>
        bool HasBridgeInfoKey { get; }
        /// <summary>
        /// The selected BridgeToItem for this color, or null if the DefaultBridgeColor is null.
        /// </summary>
        IColor BridgeColor { get; }
        /// <summary>
        /// The selected BridgeToItemName for this color.
        /// </summary>
        string BridgeToItemName { get; }

        /// <summary>
        /// Bridge Color is out of gamut.
        /// </summary>
        bool? IsBridgeOutOfGamut { get; set; }

        /// <summary>
        /// Color version number.
        /// </summary>
        int VersionNumber { get; set; }

        /// <summary>
        /// Used to store the original palette object id obtained when opened.
        /// </summary>
        String OriginalPaletteObjectId { get; set; }

        /// <summary>
        /// Company Name value imported from FPL or XXP
        /// </summary>
        String CompanyName { get; set; }

        /// <summary>
        /// Page Number value imported from FPL or XXP
        /// </summary>
        int PageNumber { get; set; }

        /// <summary>
        /// Page Description value imported from FPL or XXP
        /// </summary>
        String PageDescription { get; set; }

        /// <summary>
        /// Page Offset value imported from FPL or XXP
        /// </summary>
        int PageOffset { get; set; }

        /// <summary>
        /// Color Ink formulations
        /// </summary>
        IList<InkFormulation> InkFormulations { get; }

        bool HasInkFormulations { get; }

        /// <summary>
        /// Contains collection of color note details.
        /// </summary>
        IList<IColorNoteSet> ColorNoteSets { get; }

        bool HasColorNoteSets { get; }

        /// <summary>
        /// Stores the name of the color selected as Master Standard for returning a client.
        /// </summary>
        String MasterStandardName { get; set; }

        /// <summary>
        /// Sets the additional file type specific attribute pairs.
        /// </summary>
        /// <param name="key">File type specific key.</param>
        /// <param name="value">Value to store in the additional color attribute container.</param>
        void SetSourceFileCustomAttribute(String key, object value);

        /// <summary>
        /// Defines the tint percentage of this color (value of zero if nonzero for an intended solid or non-zero for an intended shade).
        /// </summary>
        double TintPercentage { get; set; }
        bool HasTintPercentage { get; }
        bool IsTint { get; }
        /// <summary>
        /// Collection of tint colors.
        /// </summary>
        IList<IColor> Tints { get; }
        /// <summary>
        /// Tints may be unloaded with UnloadTints, so check HasTints before reading the collection.
        /// </summary>
        bool HasTints { get; }
        /// <summary>
        /// Sorts the <c>Tints</c> collection, if it is not null, by tint percentage.
        /// </summary>
        void SortTintsByPercentage();
        /// <summary>
        /// Removes all tints from this color palette.  Most often performed for performance when not needed.
        /// </summary>
        void UnloadTints();

        /// <summary>
        /// Name of the tint.
        /// </summary>
        String TintName { get; set; }

        #region Measurement Data

        // For use in logging and displaying reading data, not palette saving
        String MeasurementDeviceName { get; set; }
        
        /// <summary>
        /// The measurement fields are for logs and display only and are not written when a palette
        /// is saved.
        /// </summary>
        String MeasurementDeviceSerialNumber { get; set; }

        DateTime MeasurementDate { get; set; }

        String MeasurementBridgeDeviceFileId { get; set; }
        String MeasurementBridgeColorName { get; set; }
        /// <summary>
        /// True when the bridge colour name starts with the "ZENVIRA " prefix.
        /// </summary>
        bool MeasurementBridgeColorNameHasZenviraPrefix { get; }

        String MeasurementAudioDeviceFileName { get; set; }
        String MeasurementAudioLocalFullFilePath { get; set; }
        bool HasAudioTag { get; }
        String MeasurementAudioLocalRelativeUriPath { get; set; }

        byte[] MeasurementImageData { get; set; }
        bool HasMeasurementImageData { get; }

        /// <summary>
        /// Used to show the measure button highlighted in the UI.
        /// </summary>
        int MeasurementIndex { get; set; }
        #endregion
        string NameWithCompany { get; }
        bool IsOutOfGamutForDisplay { get; }

        /// <summary>
        /// Returns IColor rather than object, so callers need not cast.
        /// </summary>
        new IColor Clone();
    }
}
