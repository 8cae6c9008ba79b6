namespace WelroLio.Core.ColorObjects
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using WelroLio.Core.ColorObjectSupport;
    using WelroLio.Core.Config;
    using WelroLio.Core.Utility;

    /// <summary>
    /// An implementation of an organizational color.
    /// </summary>
    [Serializable]
    public class Color : NamedIdentifiedObjectBase, IColor, INotifyPropertyChanged, IColorAutoValueBase
    {
        #region Constants

        /// <summary>
        /// Keys used in the color's own attribute dictionary, not in the attributes attached to
        /// each color value.
        /// </summary>
        public static class ColorAttributes
        {
            public const string SourceFileCustomAttributes = "SourceFileCustomAttributes";
            public const string MasterStandardName = "MasterStandardName";
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Created on first read of ColorValues, so a null field means no values were ever asked
        /// for; HasColorValues relies on that to avoid creating one.
        /// </summary>
        private IColorValueDictionary _colorValues;

        /// <summary>
        /// Not serialized, so after deserialization the display container is rebuilt on first
        /// access and any display keys set earlier are gone.
        /// </summary>
        [NonSerialized]
        private IColorDisplayValueContainer _colorDisplayValueContainer;

        /// <summary>
        /// Information about the source of the color.
        /// </summary>
        [NonSerialized]
        private ISourceDataContainer _sourceData;

        /// <summary>
        /// Information about how the color is bridged.
        /// </summary>
        private IBridgeInfoDictionary _bridgeInfos;

        /// <summary>
        /// The active bridge key.
        /// </summary>
        private string _bridgeInfoKey;

        /// <summary>
        /// Only a cache of the last BridgeColor read; the getter always recomputes it from the
        /// active bridge info.
        /// </summary>
        private IColor _bridgeColor;

        /// <summary>
        /// For color the color is made up of inks, we need to keep track of what the actual formulation is
        /// </summary>
        private IList<InkFormulation> _inkFormulations;

        /// <summary>
        /// OptionalField lets older serialized colors without note sets still deserialize, leaving
        /// this null.
        /// </summary>
        [OptionalField]
        private List<IColorNoteSet> _colorNoteSets;

        #endregion

        #region Tint Values

        /// <summary>
        /// Null means no tint was ever set; TintPercentage then reads as 100, so HasTintPercentage
        /// is the only way to tell an explicit 100 from unset.
        /// </summary>
        private double? _tintPercentage;

        /// <summary>
        /// OptionalField lets older serialized colors without tints deserialize, leaving this null.
        /// </summary>
        [OptionalField]
        private List<IColor> _tints;

        #endregion

        #region Color Measurement Properties

        /// <summary>
        /// Measurement audio and index fields are not serialized and come back null or zero after
        /// deserialization.
        /// </summary>
        [NonSerialized]
        private string _measurementAudioDeviceFileName;

        [NonSerialized]
        private string _measurementAudioLocalRelativeUriPath;

        [NonSerialized]
        private int _measurementIndex;

        #endregion

        #region Attributes

        private IAttributeDictionary _attributes;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the optional description of the color.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets whether the color has a description.
        /// </summary>
        public bool HasDescription
        {
            get { return !String.IsNullOrEmpty(this.Description); }
        }

        public string Tags { get; set; }

        [field: OptionalField]
        public string ShortName { get; set; }

        [field: OptionalField]
        public string Category { get; set; }

        public bool NameHasZenviraPrefix => Name.NameHasZenviraPrefix();

        /// <summary>
        /// Gets the color values.
        /// </summary>
        /// <value>The color values.</value>
        public IColorValueDictionary ColorValues
        {
            // Lazily created through the injection container, so the concrete dictionary type
            // depends on that container's registration.
            get { return ((_colorValues) ?? (this.GenerateColorValues())); }
        }

        private IColorValueDictionary GenerateColorValues()
        {
            return (_colorValues = InjectionContainerHolder.GetInstance<IColorValueDictionary>());
        }

        [NonSerialized]
        private IColorValueAutoProvider _autoColorValues;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Values derived from ColorValues on demand; not serialized, so rebuilt on first use after deserialization.
        /// </summary>
        public IColorValueAutoProvider AutoColorValues
        {
            get
            {
                if (_autoColorValues == null)
                {
                    _autoColorValues = InjectionContainerHolder.GetInstanceWith<IColorValueAutoProvider, IColorValueDictionary>(ColorValues);
                    _autoColorValues.PropertyChanged += OnAutoColorValuesChanged;
                }
                return _autoColorValues;
            }
        }

        /// <summary>
        /// The palette conditions (illuminant, tolerance, bridge-to item) the colour is shown under; set by its colour list.
        /// </summary>
        public IBridgedColorConditionsProvider ColorConditions { get; set; }

        public bool HasColorConditions => ColorConditions != null;

        [NonSerialized]
        private Bridging.IBridgeColorInfoAutoProvider _autoBridgeColorValues;

        public Bridging.IBridgeColorInfoAutoProvider AutoBridgeColorValues =>
            _autoBridgeColorValues ?? (_autoBridgeColorValues = InjectionContainerHolder.GetInstanceWith<Bridging.IBridgeColorInfoAutoProvider, Color>(this));

        public Color BridgedColor => AutoBridgeColorValues.HasCurrent ? AutoBridgeColorValues.Current.BridgedColor : null;

        public bool HasBridgedColor => BridgedColor != null;

        public string BridgedValueDescription => AutoBridgeColorValues.HasCurrent ? AutoBridgeColorValues.Current.BridgedValueDescription : null;

        public string BridgedValue => AutoBridgeColorValues.HasCurrent ? AutoBridgeColorValues.Current.BridgedValue : null;

        public bool? IsOutOfGamutForBridgedColor => AutoBridgeColorValues.HasCurrent ? AutoBridgeColorValues.Current.IsOutOfGamutForBridgedColor : null;

        public void SetFixedBridgedColorValues(Color bridgedColor, string bridgedValueDescription, string bridgedValue, bool? isOutOfGamutForBridgedColor)
        {
            AutoBridgeColorValues.SetCurrentToFixedValues(bridgedColor, bridgedValueDescription, bridgedValue, isOutOfGamutForBridgedColor);
            NotifyPropertyChanged("BridgedColor");
        }

        [NonSerialized]
        private IColorNameProvider _nameValues;

        /// <summary>
        /// The name, short name and category as shown, taking bridging into account.
        /// </summary>
        public IColorNameProvider NameValues =>
            _nameValues ?? (_nameValues = InjectionContainerHolder.GetInstanceWith<IColorNameProvider, Color>(this));

        public string DisplayName => NameValues.Name;

        public string DisplayCategory => NameValues.Category;

        public bool DisplayNameHasZenviraPrefix => NameValues.NameHasZenviraPrefix;

        public bool? IsBridgedColorOutOfGamutForDisplay => HasBridgedColor ? BridgedColor.IsOutOfGamutForDisplay : (bool?)null;

        public bool IsNameCustomized { get; set; }

        [NonSerialized]
        private IDisplayGamutInfoAutoProvider _autoDisplayGamutValues;

        /// <summary>
        /// The colour's display gamut checks, under its palette's tolerance until the grid sets another.
        /// </summary>
        public IDisplayGamutInfoAutoProvider AutoDisplayGamutValues =>
            _autoDisplayGamutValues ?? (_autoDisplayGamutValues = InjectionContainerHolder.GetInstanceWith<IDisplayGamutInfoAutoProvider, IColorValueAutoProvider, StateTrackers.ISelectedDeltaEToleranceProvider>(AutoColorValues, ColorConditions));

        public string CurrentLanguageColorNote { get; set; }

        /// <summary>
        /// A brush of the colour as shown on the current display; null for a colour without values.
        /// </summary>
        public System.Windows.Media.SolidColorBrush DrawBrush
        {
            get { return !HasColorValues ? null : AutoColorValues.DisplayRgb.DrawBrush; }
        }

        /// <summary>
        /// The named hue region closest to the colour; null when no D50 Lab value exists or can be made.
        /// </summary>
        public Centroid Centroid
        {
            get { return !AutoColorValues.HasD50LabOrCanGenerate ? null : AutoColorValues.D50Lab.Centroid; }
        }

        public bool HasCentroid
        {
            get { return Centroid != null; }
        }

        public int CentroidNumber
        {
            get { return HasCentroid ? Centroid.CentroidNumber : 0; }
        }

        /// <summary>
        /// Names the colour after its centroid (in the current language); a colour without one keeps its name.
        /// </summary>
        public void SetNameFromCentroid()
        {
            var centroid = Centroid;
            if (centroid != null)
                Name = centroid.LocalizedName;
        }

        public void SetCategoryFromCentroid()
        {
            var centroid = Centroid;
            if (centroid != null)
                Category = centroid.LocalizedCategory;
        }

        public void SetTextFieldsFromCentroid()
        {
            SetNameFromCentroid();
            SetCategoryFromCentroid();
        }

        protected virtual void OnAutoColorValuesChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only DisplayRgb changes are passed on, raised as an AutoColorValues change.
            if (e.PropertyName == "DisplayRgb")
                NotifyPropertyChanged("AutoColorValues");
        }

        /// <summary>
        /// Gets whether the has color values.
        /// </summary>
        /// <value><c>true</c> if this instance has color values; otherwise, <c>false</c>.</value>
        public bool HasColorValues
        {
            // Reads the field rather than the property so that asking does not create an empty
            // dictionary.
            get { return ((_colorValues != null) && (_colorValues.Count > 0)); }
        }

        public IColorDisplayValueContainer DisplayColorValues
        {
            get { return ((_colorDisplayValueContainer) ?? (this.GenerateDisplayColorValues())); }
        }

        private IColorDisplayValueContainer GenerateDisplayColorValues()
        {
            // The container holds a reference to this color's value dictionary, not a copy, so
            // later changes to ColorValues show through it.
            return (_colorDisplayValueContainer = new ColorDisplayValueContainer(this.ColorValues));
        }

        /// <summary>
        /// Gets the source information dictionary.  This contains things like filename, source
        /// application, etc...  This is for reference only since a lot of this information will
        /// be missing once the file has come from an external source.  
        /// </summary>
        /// <example>
        /// "TPG" source application.
        /// </example>
        /// <value>The source information dictionary.</value>
        public ISourceDataContainer SourceData
        {
            get { return this._sourceData; }
            set { this._sourceData = value; }
        }

        /// <summary>
        /// Gets whether the has source information.
        /// </summary>
        public bool HasSourceData
        {
            get { return (this.SourceData != null); }
        }

        /// <summary>
        /// Gets the bridge infos.
        /// </summary>
        public IBridgeInfoDictionary BridgeInfos
        {
            // Lazily created, so reading BridgeInfos always yields a dictionary, possibly empty.
            get { return ((_bridgeInfos) ?? (this.GenerateBridgeInfos())); }
        }

        /// <summary>
        /// Gets whether this instance has bridge infos.
        /// </summary>
        /// <value><c>true</c> if this instance has bridge infos; otherwise, <c>false</c>.</value>
        public bool HasBridgeInfos
        {
            get { return ((_bridgeInfos != null) && (_bridgeInfos.Count > 0)); }
        }

        private IBridgeInfoDictionary GenerateBridgeInfos()
        {
            return (_bridgeInfos = new BridgeInfoDictionary());
        }

        public string BridgeInfoKey
        {
            get { return this._bridgeInfoKey; }
            set { this._bridgeInfoKey = value; }
        }

        /// <summary>
        /// Gets whether the color has a default bridge key.  If it does not have a default bridge key, we don't know which bridge to use.
        /// </summary>
        public bool HasBridgeInfoKey
        {
            get { return (this.BridgeInfoKey != null); }
        }

        public IColor BridgeColor
        {
            get
            {
                // Throws if BridgeInfoKey is set but not present in BridgeInfos; a null key yields
                // null.
                _bridgeColor = this.HasBridgeInfoKey ? this.BridgeInfos[this.BridgeInfoKey].BridgeColor : null;
                return _bridgeColor;
            }
        }

        /// <summary>
        /// The bridged to item name, e.g., the "Zenvira" name of this color.
        /// </summary>
        public string BridgeToItemName
        {
            get
            {
                if (this.HasBridgeInfoKey)
                {
                    var bridgeInfo = this.BridgeInfos[this.BridgeInfoKey];
                    if (bridgeInfo.HasBridgeToItem)
                    {
                        return bridgeInfo.BridgeToItem.Name;
                    }
                }

                return null;
            }
        }

        public bool? IsBridgeOutOfGamut
        {
            // Null when no key is active; otherwise read from the active bridge info.
            get { return !this.HasBridgeInfoKey ? (bool?)null : this.BridgeInfos[this.BridgeInfoKey].IsBridgeOutOfGamut; }
            // Unlike the getter, there is no key check here: with no active key the indexer is
            // called with a null key.
            set { this.BridgeInfos[this.BridgeInfoKey].IsBridgeOutOfGamut = value; }
        }

        /// <summary>
        /// Gets or sets the color's version number.
        /// </summary>
        /// <value>The version number.</value>
        public int VersionNumber { get; set; }

        /// <summary>
        /// The id of the palette object from which the color originated.
        /// </summary>
        public string OriginalPaletteObjectId { get; set; }

        public string CompanyName { get; set; }

        /// <summary>
        /// For color books, the page number the color appears on.
        /// </summary>
        public int PageNumber { get; set; }
        public string PageDescription { get; set; }
        public int PageOffset { get; set; }

        /// <summary>
        /// Gets the ink formulations.  The first in the list is the a formulation considered to be the default one.
        /// </summary>
        public IList<InkFormulation> InkFormulations
        {
            get { return (_inkFormulations ?? (this.GenerateInkFormulations())); }
        }

        private IList<InkFormulation> GenerateInkFormulations()
        {
            return (_inkFormulations = new List<InkFormulation>());
        }

        public bool HasInkFormulations
        {
            get { return this._inkFormulations != null && this._inkFormulations.Count > 0; }
        }

        /// <summary>
        /// Additional color notes.
        /// </summary>
        /// <value>The color notes.</value>
        public IList<IColorNoteSet> ColorNoteSets
        {
            get { return (this._colorNoteSets ?? (this.GenerateColorNoteSets())); }
        }

        private IList<IColorNoteSet> GenerateColorNoteSets()
        {
            return (this._colorNoteSets = new List<IColorNoteSet>());
        }

        public bool HasColorNoteSets
        {
            get { return (this._colorNoteSets != null) && (this._colorNoteSets.Count > 0); }
        }

        public string MasterStandardName
        {
            // Reads the field with a null check so a color with no attributes returns null without
            // creating a dictionary.
            get { return this._attributes.GetValueOrDefaultWithNullCheck<string>(ColorAttributes.MasterStandardName, null); }
            // Writing through the property creates the attribute dictionary if needed; setting the
            // default value removes the entry instead.
            set { this.Attributes.SetValueOrRemoveIfDefault<string>(ColorAttributes.MasterStandardName, value); }
        }

        public double TintPercentage
        {
            // An unset tint counts as full strength, 100.
            get { return this._tintPercentage ?? 100; }
            set { this._tintPercentage = value; }
        }

        public bool HasTintPercentage
        {
            get { return this._tintPercentage.HasValue; }
        }

        public bool IsTint
        {
            // Any value below 100, including one set explicitly, makes this a tint; an unset value
            // never does.
            get { return TintPercentage < 100; }
        }

        public override string ToString()
        {
            if (this.IsTint)
            {
                // Tints show their percentage rounded to one decimal instead of the name, e.g.
                // 37.46 gives 37.5.
                return (MathEx.Round(this.TintPercentage, 1).ToString());
            }
            else
            {
                return (base.ToString());
            }
        }

        public IList<IColor> Tints
        {
            get { return (this._tints ?? (this.GenerateTints())); }
        }

        private IList<IColor> GenerateTints()
        {
            return (this._tints = new List<IColor>());
        }

        public bool HasTints
        {
            get { return ((this._tints != null) && (this._tints.Count > 0)); }
        }

        public void SortTintsByPercentage()
        {
            // Sorts in place, ascending by percentage; reads the field directly, so it throws if
            // Tints was never accessed or was unloaded.
            this._tints.Sort((IColor color1, IColor color2) => color1.TintPercentage.CompareTo(color2.TintPercentage));
        }

        public void UnloadTints()
        {
            // Drops the list; the next read of Tints creates a new empty one.
            this._tints = null;
        }

        public string TintName { get; set; }

        #region Color Measurement Properties

        /// <summary>
        /// The name of the measurement device, e.g., COLOR-MUNKI
        /// </summary>
        public string MeasurementDeviceName { get; set; }

        public string MeasurementDeviceSerialNumber { get; set; }

        public DateTime MeasurementDate { get; set; }

        public string MeasurementBridgeDeviceFileId { get; set; }

        public string MeasurementBridgeColorName { get; set; }

        public bool MeasurementBridgeColorNameHasZenviraPrefix
        {
            // Called on the raw name, so a null MeasurementBridgeColorName reaches the extension
            // method as null.
            get { return this.MeasurementBridgeColorName.NameHasZenviraPrefix(); }
        }

        public string MeasurementAudioDeviceFileName
        {
            get { return this._measurementAudioDeviceFileName; }
            set { this._measurementAudioDeviceFileName = value; }
        }

        public string MeasurementAudioLocalFullFilePath { get; set; }

        public bool HasAudioTag
        {
            // Only the full local path decides whether an audio tag exists; the file name and
            // relative path are not checked.
            get { return (this.MeasurementAudioLocalFullFilePath != null); }
        }

        public string MeasurementAudioLocalRelativeUriPath
        {
            get { return this._measurementAudioLocalRelativeUriPath; }
            set { this._measurementAudioLocalRelativeUriPath = value; }
        }

        public byte[] MeasurementImageData { get; set; }

        public bool HasMeasurementImageData
        {
            get { return (this.MeasurementImageData != null); }
        }

        public int MeasurementIndex
        {
            get { return this._measurementIndex; }
            set { this._measurementIndex = value; }
        }

        #endregion

        /// <summary>
        /// Gets the color attributes.
        /// </summary>
        /// <value>The dictionary containing the color attributes.</value>
        /// <remarks>The color attributes are different from the Attributes attached to each color value.  Color attributes would apply to "TPX" attributes.  Attributes attached to a color value would apply to specific colorant - e.g., the "TPX G21" colorant (or worker space)</remarks>
        public IAttributeDictionary Attributes
        {
            get { return ((_attributes) ?? (this.GenerateAttributes())); }
        }

        private IAttributeDictionary GenerateAttributes()
        {
            return (_attributes = new AttributeDictionary());
        }

        public bool HasAttributes
        {
            get { return (this._attributes != null && this._attributes.Count > 0); }
        }

        /// <summary>
        /// Shortcut for attaching source file attributes.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetSourceFileCustomAttribute(string key, object value)
        {
            // Source file attributes live as one nested AttributeDictionary under a single key,
            // created on first use.
            if (!this.Attributes.TryGetValue(ColorAttributes.SourceFileCustomAttributes, out AttributeDictionary attributes))
            {
                attributes = new AttributeDictionary();
                this.Attributes.Add(ColorAttributes.SourceFileCustomAttributes, attributes);
            }

            // Add is used, so setting the same key twice goes to the nested dictionary's Add with
            // a duplicate key.
            attributes.Add(key, value);
        }

        /// <summary>
        /// Gets the name with company name appended to the beginning, if it has one.
        /// </summary>
        public string NameWithCompany 
        {
            get 
            {
                // E.g. company "Acme" and name "Red 1" give "Acme Red 1"; a null or empty company
                // leaves just the name.
                return string.IsNullOrEmpty(CompanyName) ? Name : CompanyName + " " + Name; 
            }
        }

        public bool IsOutOfGamutForDisplay
        {
            // Reading this creates the display container if absent; an unknown gamut state counts
            // as in gamut.
            get { return this.DisplayColorValues.IsOutOfGamutForDisplay ?? false; }
        }

        #endregion

        #region Clone Support

        object ICloneable.Clone()
        {
            return (this.Clone());
        }

        /// <summary>
        /// Deep copy that keeps this color's ObjectId when retainId is true and takes a new one
        /// otherwise.
        /// </summary>
        public Color Clone(bool retainId)
        {
            var newInstance = (Color)this.Clone();
            if (!retainId)
            {
                newInstance.GenerateObjectId();
            }

            return newInstance;
        }

        /// <summary>
        /// Creates a deep copy of the current instance.
        /// </summary>
        /// <returns></returns>
        public IColor Clone()
        {
            Color newInstance;

            // Locks on the instance so the copy sees a consistent set of fields while other
            // threads that lock this color wait.
            lock (this)
            {
                // MemberwiseClone shares every reference field; each collection below is replaced
                // with a new one so the copies do not share containers.
                newInstance = (Color)this.MemberwiseClone();
                // The copy starts without the original's listeners and makes its own derived values,
                // names and checks over its own dictionary.
                newInstance.PropertyChanged = null;
                newInstance._autoColorValues = null;
                newInstance._autoBridgeColorValues = null;
                newInstance._nameValues = null;
                newInstance._autoDisplayGamutValues = null;

                if (_colorValues != null)
                {
                    newInstance.GenerateColorValues();
                    // New dictionary but the same value entries; the entries themselves are not
                    // cloned here.
                    newInstance.ColorValues.AddRange(this.ColorValues);
                }

                if (_colorDisplayValueContainer != null)
                {
                    // The cloned container must be pointed at the copy's dictionary, otherwise it
                    // would keep reading the original color's values.
                    IColorDisplayValueContainer newDisplayValueContainer = _colorDisplayValueContainer.Clone();
                    ((ColorDisplayValueContainer)newDisplayValueContainer).ColorValueDictionary = newInstance.ColorValues;
                    newInstance._colorDisplayValueContainer = newDisplayValueContainer;
                }

                if (this.SourceData != null)
                {
                    newInstance.SourceData = this.SourceData.Clone();
                }

                if (_bridgeInfos != null)
                {
                    newInstance.GenerateBridgeInfos();
                    newInstance.BridgeInfos.AddRange(this.BridgeInfos);
                }

                if (_inkFormulations != null)
                {
                    newInstance.GenerateInkFormulations();
                    newInstance.InkFormulations.AddRange(this.InkFormulations);
                }

                if (_colorNoteSets != null)
                {
                    newInstance.GenerateColorNoteSets();
                    newInstance.ColorNoteSets.AddRange(this.ColorNoteSets);
                }

                if (_tints != null)
                {
                    newInstance.GenerateTints();
                    newInstance.Tints.AddRange(this.Tints);
                }

                if (MeasurementImageData != null)
                {
                    // The byte array is copied so edits to one color's image data do not show in
                    // the other.
                    newInstance.MeasurementImageData = (byte[])this.MeasurementImageData.Clone();
                }

                if (_attributes != null)
                {
                    newInstance.GenerateAttributes();
                    newInstance.Attributes.AddRange(this.Attributes);
                }
            }

            return (newInstance);
        }

        #endregion

        /// <summary>
        /// Set by the image viewer on each colour it picks from an image.
        /// </summary>
        public bool AllowOneTimeZenviraCrossReference { get; set; }
    }
}
