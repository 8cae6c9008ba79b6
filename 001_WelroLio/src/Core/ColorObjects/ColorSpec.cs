/*
 * Describes the conditions under which a colour value was obtained: a tristimulus illuminant with
 * an observer, a spectral illuminant carried as a spectral colour value, or a measurement
 * wavelength grid. It also holds measurement geometry, type, UV filter and calibration settings.
 * Optional wavelengths are kept in nullable fields and read as -1 when unset, and the attribute
 * dictionary is created lazily on first access. Equality compares the settings field by field,
 * optionally skipping the name. Clone copies the object but gives it a fresh object id and its own
 * attribute dictionary.
 */
using System;
using System.Collections.Generic;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ColorObjects
{
    [Serializable]
    public class ColorSpec : NamedIdentifiedObjectBase, IColorSpec
    {
        /// <summary>
        /// Null until set; the public FirstWavelength reads -1 while null, and
        /// HasMeasurementWavelengthSet needs both this and _wavelengthIncrement to be non-null.
        /// </summary>
        private int? _firstWavelength;
        private int? _wavelengthIncrement;
        /// <summary>
        /// Created on the first read of Attributes and null until then, so HasAttributes can answer
        /// without allocating.
        /// </summary>
        private IAttributeDictionary _attributes;

        /// <summary>
        /// Observer and calibration start as NotSet and IlluminantType keeps its enum default; the
        /// other constructors run this one first.
        /// </summary>
        public ColorSpec()
        {
            Observer = ObserverTypes.NotSet;
            CalibrationStandard = CalibrationStandards.NotSet;
        }

        /// <summary>
        /// Name is derived after the illuminant and observer are set, so a tristimulus illuminant
        /// gets a generated name. For any other type, DefaultTristimulusName returns the current
        /// Name, so Name is left unchanged.
        /// </summary>
        public ColorSpec(IlluminantTypes illuminantType, ObserverTypes observer) : this()
        {
            IlluminantType = illuminantType;
            Observer = observer;
            Name = DefaultTristimulusName;
        }

        /// <summary>
        /// Chains with IlluminantTypes.Spectral, so the name-generation step keeps the existing
        /// Name, and the given name then replaces it.
        /// </summary>
        public ColorSpec(string name, IColorValueSpectral spectralIlluminant) : this(IlluminantTypes.Spectral, ObserverTypes.NotSet)
        {
            Name = name;
            SpectralIlluminant = spectralIlluminant;
        }

        /// <summary>
        /// Sets only the wavelength grid, which makes HasMeasurementWavelengthSet true.
        /// </summary>
        public ColorSpec(int firstWavelength, int wavelengthIncrement) : this()
        {
            FirstWavelength = firstWavelength;
            WavelengthIncrement = wavelengthIncrement;
        }

        /// <summary>
        /// For a tristimulus illuminant, joins the illuminant's enum name and the observer's
        /// numeric value with a slash: an illuminant named D65 with an observer whose underlying
        /// value is 10 gives "D65/10". Otherwise it falls back to Name.
        /// </summary>
        public string DefaultTristimulusName
        {
            get
            {
                return IsTristimulusIlluminant ? string.Format("{0}/{1}", IlluminantType, (int) Observer) : Name;
            }
        }

        public IlluminantTypes IlluminantType { get; set; }

        public ObserverTypes Observer { get; set; }

        public bool IsSpectralIlluminant { get { return IlluminantType == IlluminantTypes.Spectral; } }

        /// <summary>
        /// True for any set illuminant other than Spectral; NotSet counts as neither tristimulus
        /// nor spectral.
        /// </summary>
        public bool IsTristimulusIlluminant
        {
            get
            {
                return (IlluminantType != IlluminantTypes.NotSet) && !IsSpectralIlluminant;
            }
        }

        public MeasurementGeometries MeasurementGeometry { get; set; }

        public SpecMeasurementTypes MeasurementType { get; set; }

        public MeasurementUVFilters MeasurementUVFilter { get; set; }

        public CalibrationStandards CalibrationStandard { get; set; }

        public bool IsNetProfiled { get; set; }

        /// <summary>
        /// Reads -1 when unset, but an explicitly stored -1 reads the same, so use
        /// HasMeasurementWavelengthSet to tell the two apart.
        /// </summary>
        public int FirstWavelength { get { return this._firstWavelength ?? -1; } set { this._firstWavelength = value; } }
        public int WavelengthIncrement { get { return this._wavelengthIncrement ?? -1; } set { this._wavelengthIncrement = value; } }

        public bool HasMeasurementWavelengthSet { get { return this._firstWavelength != null && this._wavelengthIncrement != null; } }

        /// <summary>
        /// With a name, defers to the base class. Without one, it tries the generated tristimulus
        /// name, then the wavelength grid, then "Invalid Spec". A first wavelength of 400 with
        /// increment 10 gives "From 400nm, 10nm increment".
        /// </summary>
        public override string ToString()
        {
            return string.IsNullOrEmpty(Name) ? IsTristimulusIlluminant ? DefaultTristimulusName : this.HasMeasurementWavelengthSet ? string.Format("From {0}nm, {1}nm increment", FirstWavelength, WavelengthIncrement) : "Invalid Spec" : base.ToString();
        }

        /// <summary>
        /// Set only by the spectral constructor; null for every other spec.
        /// </summary>
        public IColorValueSpectral SpectralIlluminant { get; private set; }

        #region IAttributeContainer

        /// <summary>
        /// Always yields a dictionary, creating an empty one on first use. After a read alone,
        /// _attributes is non-null but HasAttributes is still false.
        /// </summary>
        public IAttributeDictionary Attributes
        {
            get
            {
                return _attributes ?? GenerateAttributes();
            }
        }

        private IAttributeDictionary GenerateAttributes()
        {
            return _attributes = new AttributeDictionary();
        }

        public bool HasAttributes
        {
            get
            {
                // Does not create the dictionary, and an empty dictionary counts as having no
                // attributes.
                return _attributes != null && _attributes.Count > 0;
            }
        }

        #endregion IAttributeContainer

        /// <summary>
        /// Both sides must be exactly ColorSpec, not a subclass. Checks run in a fixed order and
        /// stop at the first mismatch: name (unless ignoreName), then attributes only when either
        /// side has any, then illuminant type, observer, spectral illuminant, geometry, measurement
        /// type, UV filter, calibration, net profiling and the wavelength grid.
        /// </summary>
        public bool Equals(IColorSpec other, bool ignoreName = false)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other.GetType() != typeof (ColorSpec))
            {
                return false;
            }
            var otherColorSpec = (ColorSpec) other;
            var useAttributes = HasAttributes || other.HasAttributes;
            var nameIsEqual = ignoreName || Equals(otherColorSpec.Name, Name);
            if (nameIsEqual)
            {
                var attributesAreEqual = !useAttributes ||
                        _attributes.EqualsEnumerable(otherColorSpec._attributes);
                if (attributesAreEqual)
                {
                    var illuminantTypeIsEqual = Equals(otherColorSpec.IlluminantType, IlluminantType);
                    if (illuminantTypeIsEqual)
                    {
                        var observerIsEqual = Equals(otherColorSpec.Observer, Observer);
                        if (observerIsEqual)
                        {
                            // Uses static object.Equals, so two null illuminants match; otherwise
                            // the illuminant's own Equals decides, and a ColorValueSpectral
                            // compares its values.
                            var spectralIlluminantIsEqual = Equals(otherColorSpec.SpectralIlluminant,
                                SpectralIlluminant);
                            if (spectralIlluminantIsEqual)
                            {
                                var measurementGeometryIsEqual = Equals(other.MeasurementGeometry,
                                    MeasurementGeometry);
                                if (measurementGeometryIsEqual)
                                {
                                    var measurementMeasurementTypeIsEqual = Equals(other.MeasurementType,
                                        MeasurementType);
                                    if (measurementMeasurementTypeIsEqual)
                                    {
                                        var uvFilterIsEqual = Equals(other.MeasurementUVFilter, MeasurementUVFilter);
                                        if (uvFilterIsEqual)
                                        {
                                            var calibrationStandardIsEqual = Equals(other.CalibrationStandard,
                                                CalibrationStandard);
                                            if (calibrationStandardIsEqual)
                                            {
                                                var isNetProfiledIsEqual = otherColorSpec.IsNetProfiled == IsNetProfiled;
                                                if (isNetProfiledIsEqual)
                                                {
                                                    // Compares through the properties, so an unset
                                                    // wavelength compares as -1.
                                                    var firstWavelengthIsEqual =
                                                        otherColorSpec.FirstWavelength == FirstWavelength;
                                                    if (firstWavelengthIsEqual)
                                                    {
                                                        var wavelengthIncrementIsEqual =
                                                            otherColorSpec.WavelengthIncrement == WavelengthIncrement;
                                                        if (wavelengthIncrementIsEqual)
                                                        {
                                                            return true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Folds each field in with the multiply-by-397-then-XOR pattern; unchecked lets the
        /// products wrap instead of throwing. Name is included, matching the object Equals
        /// overload, which compares names.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = _firstWavelength != null ? _firstWavelength.Value : 0;
                hashCode = (hashCode*397) ^ (Name != null ? Name.GetHashCode() : 0);
                // Hashes only the attribute count, so equal specs with separate or empty
                // dictionaries hash alike.
                hashCode = (hashCode*397) ^ (HasAttributes ? _attributes.Count : 0);
                hashCode = (hashCode*397) ^ IlluminantType.GetHashCode();
                hashCode = (hashCode*397) ^ Observer.GetHashCode();
                hashCode = (hashCode*397) ^ MeasurementGeometry.GetHashCode();
                hashCode = (hashCode*397) ^ MeasurementType.GetHashCode();
                hashCode = (hashCode*397) ^ MeasurementUVFilter.GetHashCode();
                hashCode = (hashCode*397) ^ CalibrationStandard.GetHashCode();
                hashCode = (hashCode*397) ^ IsNetProfiled.GetHashCode();
                hashCode = (hashCode*397) ^ (SpectralIlluminant != null ? SpectralIlluminant.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (_wavelengthIncrement != null ? _wavelengthIncrement.Value : 0);
                return hashCode;
            }
        }

        /// <summary>
        /// Accepts only an exact ColorSpec and compares with the name included.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj.GetType() != typeof (ColorSpec))
            {
                return false;
            }
            return Equals((IColorSpec) (ColorSpec) obj, false);
        }

        /// <summary>
        /// Explicit ICloneable implementation that forwards to the typed Clone.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// MemberwiseClone copies fields shallowly, so the clone at first shares the attribute
        /// dictionary and the spectral illuminant. It then gets a new object id, and if attributes
        /// exist it gets its own dictionary filled with the same entries. SpectralIlluminant stays
        /// shared.
        /// </summary>
        public IColorSpec Clone()
        {
            var clone = (ColorSpec) MemberwiseClone();
            clone.GenerateObjectId();
            if (_attributes != null)
            {
                clone.GenerateAttributes();
                // Deep copy, as must be different set reference.
                clone.Attributes.AddRange(this.Attributes);
            }
            return clone;
        }
    }
}
