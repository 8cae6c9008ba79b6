/*
 * Holds one Delta E tolerance: its calculation, display and bridge gamut thresholds, and the L, C
 * and H weighting constants. Assigning DeltaECalculation runs SetConstantUsageByCalculation, which
 * sets the three Uses flags and resets the constants to that calculation's defaults. The constant
 * setters then accept a value only when the matching flag is set. A tolerance built without a name
 * is a system tolerance, and only non-system tolerances report constants as editable;
 * PropertyChanged is raised only for Name.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using WelroLio.Core.Config;

namespace WelroLio.Core.ColorObjects
{
    /// <summary>
    /// This object stores the compound Delta E Tolerance data which includes:
    /// 1) The Calculation Algorithm the Display Reports
    /// 2) The Acceptable Tolerance (limit) setting for that Algorithm
    /// </summary>
    [Serializable]
    public class DeltaETolerance : NamedIdentifiedObjectBase, IDeltaETolerance, INotifyPropertyChanged
    {
        #region Public Constants

        /// <summary>
        /// CMC weights lightness 2 against chroma 1, so a CMC tolerance starts with L = 2.0, C =
        /// 1.0 and H = 0.0.
        /// </summary>
        public const double DefaultCmcLConstant = 2.0;

        public const double DefaultCmcCConstant = 1.0;

        public const double DefaultLchConstant = 1.0;

        #endregion

        #region data section

        private DeltaECalculations _deltaECalculation;
        /// <summary>
        /// Backing fields for the constants; every assignment of DeltaECalculation overwrites all
        /// three, and 0.0 marks a constant the calculation does not use.
        /// </summary>
        private double _lConstant;
        private double _cConstant;
        private double _hConstant;

        #endregion
        #region constructor section

        /// <summary>
        /// For serialization only
        /// </summary>
        public DeltaETolerance()
        {
        }

        /// <summary>
        /// Builds a system tolerance named after the enum value, so DeltaECalculations.CMC gives
        /// the name "CMC"; both gamut thresholds start at defaultThreshold.
        /// </summary>
        public DeltaETolerance(DeltaECalculations deltaECalculation, double defaultThreshold = 0d)
            : this(deltaECalculation, defaultThreshold, null, true)
        {
        }

        /// <summary>
        /// Builds a custom tolerance even when toleranceName is null; the name then falls back to
        /// the enum value's text.
        /// </summary>
        public DeltaETolerance(DeltaECalculations deltaECalculation, string toleranceName, double defaultThreshold = 0d)
            : this(deltaECalculation, defaultThreshold, toleranceName, false)
        {
        }

        private DeltaETolerance(DeltaECalculations deltaECalculation, double defaultThreshold, string toleranceName, bool isSystemTolerance)
        {
            DeltaECalculation = deltaECalculation;
            Name = toleranceName ?? deltaECalculation.ToString();
            IsSystemTolerance = isSystemTolerance;
            DisplayGamutThreshold = defaultThreshold;
            BridgeGamutThreshold = defaultThreshold;
        }

        #endregion
        #region properties

        /// <summary>
        /// Gets or sets the Delta E Calculation type.
        /// </summary>
        public DeltaECalculations DeltaECalculation
        {
            get
            {
                return _deltaECalculation;
            }
            // This resets LConstant, CConstant and HConstant to defaults, so any constant set
            // earlier is lost; callers and deserializers must set the calculation first, then the
            // constants.
            set
            {
                _deltaECalculation = value;
                SetConstantUsageByCalculation();
            }
        }

        /// <summary>
        /// Not written to XML, so a tolerance read back through the parameterless constructor has a
        /// display threshold of 0, while BridgeGamutThreshold is restored.
        /// </summary>
        [XmlIgnore]
        public double DisplayGamutThreshold { get; set; }

        public double BridgeGamutThreshold { get; set; }

        /// <summary>
        /// Is it part of the Zenvira defined standard set of Delta E objects?
        /// </summary>
        [XmlIgnore]
        public bool IsSystemTolerance { get; private set; }

        /// <summary>
        /// Is it created by the user?
        /// </summary>
        public bool IsCustomTolerance
        {
            get
            {
                return (!IsSystemTolerance);
            }
        }

        /// <summary>
        /// These flags are derived from the calculation, so they are left out of XML and rebuilt
        /// when the deserializer assigns DeltaECalculation.
        /// </summary>
        [XmlIgnore]
        public bool UsesLConstant { get; private set; }

        [XmlIgnore]
        public bool UsesCConstant { get; private set; }

        [XmlIgnore]
        public bool UsesHConstant { get; private set; }

        /// <summary>
        /// Gets a value indicating whether L constant is editable.
        /// L Constant is editable if thsi Delta ETolerance is not
        /// a system Delta ETolerance and the current nDelta Calculation
        /// type uses the L constant.
        /// </summary>
        public bool IsLConstantEditable
        {
            get
            {
                // LConstant's setter checks only UsesLConstant, not this property, so callers
                // consult this before offering an edit; a system tolerance always reports false.
                return (!IsSystemTolerance) && (UsesLConstant);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this object is c constant editable.
        /// </summary>
        public bool IsCConstantEditable
        {
            get
            {
                return (!IsSystemTolerance) && (UsesCConstant);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this object is h constant editable.
        /// </summary>
        public bool IsHConstantEditable
        {
            get
            {
                return (!IsSystemTolerance) && (UsesHConstant);
            }
        }

        /// <summary>
        /// Sets the constant usage by calculation.
        /// </summary>
        private void SetConstantUsageByCalculation()
        {
            // Example: switching from CMC to CIE 2000 turns UsesHConstant on and replaces L = 2.0,
            // C = 1.0, H = 0.0 with 1.0 for all three, discarding any custom values.
            switch (DeltaECalculation)
            {
                case DeltaECalculations.CIE2000:
                case DeltaECalculations.CIE94:
                    UsesLConstant = true;
                    UsesCConstant = true;
                    UsesHConstant = true;
                    _lConstant = DefaultLchConstant;
                    _cConstant = DefaultLchConstant;
                    _hConstant = DefaultLchConstant;
                    break;
                case DeltaECalculations.CMC:
                    UsesLConstant = true;
                    UsesCConstant = true;
                    UsesHConstant = false;
                    _lConstant = DefaultCmcLConstant;
                    _cConstant = DefaultCmcCConstant;
                    _hConstant = 0.0;
                    break;
                case DeltaECalculations.LabCH:
                    UsesLConstant = false;
                    UsesCConstant = false;
                    UsesHConstant = false;
                    _lConstant = 0.0;
                    _cConstant = 0.0;
                    _hConstant = 0.0;
                    break;
                default:
                    {
                        throw new ArgumentException("Unhandled deltaETolerance.DeltaECalculation");
                    }
            }
        }

        public double LConstant
        {
            get
            {
                return _lConstant;
            }

            set
            {
                // A write to an unused constant is dropped without error; with LabCH, setting
                // LConstant to 2 leaves it at 0.0.
                if (!UsesLConstant)
                {
                    return;
                }

                _lConstant = value;
            }
        }

        public double CConstant
        {
            get
            {
                return _cConstant;
            }

            set
            {
                if (!UsesCConstant)
                {
                    return;
                }

                _cConstant = value;
            }
        }

        public double HConstant
        {
            get
            {
                return _hConstant;
            }

            set
            {
                if (!UsesHConstant)
                {
                    return;
                }

                _hConstant = value;
            }
        }

        public override string ToString()
        {
            return Name;
        }

        public bool Equals(DeltaETolerance other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Compares every setting except Name and anything defined in the base class, so two
            // tolerances with different names but the same calculation, thresholds and constants
            // are equal.
            return
                other.UsesHConstant.Equals(UsesHConstant) &&
                other.UsesCConstant.Equals(UsesCConstant) &&
                other.UsesLConstant.Equals(UsesLConstant) &&
                other.IsSystemTolerance.Equals(IsSystemTolerance) &&
                other.BridgeGamutThreshold.Equals(BridgeGamutThreshold) &&
                other._hConstant.Equals(_hConstant) &&
                other._cConstant.Equals(_cConstant) &&
                other._lConstant.Equals(_lConstant) &&
                other.DisplayGamutThreshold.Equals(DisplayGamutThreshold) &&
                Equals(other._deltaECalculation, _deltaECalculation);
        }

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
            // Requires obj to be exactly DeltaETolerance, so an object of a derived type passed
            // here compares unequal.
            if (obj.GetType() != typeof(DeltaETolerance))
            {
                return false;
            }
            return Equals((DeltaETolerance)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Hashes the same fields that Equals compares. For CMC the flags H = false, C =
                // true and L = true give 0, then (0 * 397) ^ 1 = 1, then (1 * 397) ^ 1 = 396,
                // before the remaining fields are mixed in.
                int result = UsesHConstant.GetHashCode();
                result = (result * 397) ^ UsesCConstant.GetHashCode();
                result = (result * 397) ^ UsesLConstant.GetHashCode();
                result = (result * 397) ^ IsSystemTolerance.GetHashCode();
                result = (result * 397) ^ BridgeGamutThreshold.GetHashCode();
                result = (result * 397) ^ _hConstant.GetHashCode();
                result = (result * 397) ^ _cConstant.GetHashCode();
                result = (result * 397) ^ _lConstant.GetHashCode();
                result = (result * 397) ^ DisplayGamutThreshold.GetHashCode();
                result = (result * 397) ^ _deltaECalculation.GetHashCode();
                return result;
            }
        }

        /// <summary>
        /// object.Equals returns true for two nulls and false for one null; otherwise it calls the
        /// Equals(object) override.
        /// </summary>
        public static bool operator ==(DeltaETolerance left, DeltaETolerance right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(DeltaETolerance left, DeltaETolerance right)
        {
            return !Equals(left, right);
        }

        // The tolerance tracker re-subscribes its list when a tolerance is renamed.
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public override string Name
        {
            get => base.Name;
            // Raises PropertyChanged after every assignment, even when the new name equals the old
            // one.
            set
            {
                base.Name = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name)));
            }
        }

        /// <summary>
        /// A copy with the same ObjectId and without the original's listeners.
        /// </summary>
        public DeltaETolerance Clone()
        {
            // MemberwiseClone also copies the event's delegate field, so that field is cleared to
            // stop renames of the copy from notifying the original's subscribers.
            var result = (DeltaETolerance)MemberwiseClone();
            result.PropertyChanged = null;
            return result;
        }

        #endregion
    }
}
