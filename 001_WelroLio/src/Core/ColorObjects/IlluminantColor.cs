using System;
using System.Linq;
using System.Runtime.Serialization;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ColorObjects
{
	/// <summary>
	/// Illuminant Color Object that handles all types of custom and predefined tristimulus and spectral illuminants
	/// </summary>
	[Serializable]
	public class IlluminantColor : ColorBase, IAttributeContainer, IColorSpec
	{
		private string _key;
		private IAttributeDictionary _attributes;

		#region Constructors

		/// <summary>
		/// Creates an illuminant object of the given type and observer.
		/// </summary>
		/// <param name="name">Illuminant name</param>
		/// <param name="illuminantType">It is recommended to use one of the pre-defined types</param>
		/// <param name="observer">Observer type</param>
		public IlluminantColor(string name, IlluminantTypes illuminantType, ObserverTypes observer)
		{
			Name = name;
			IlluminantType = illuminantType;
			Observer = observer;
		}

		/// <summary>
		/// Creates a spectral illuminant object and initializes with the provided spectral color object.
		/// </summary>
		public IlluminantColor(string name, ColorValueSpectral spectralValue) : this(name, IlluminantTypes.Spectral, ObserverTypes.NotSet)
		{
			// Spectral illuminants carry no observer; the spectral value is their only color data.
			ColorValues.Add(spectralValue);
		}

		protected IlluminantColor()
		{ }

		#endregion

		public IlluminantTypes IlluminantType { get; private set; }

		public ObserverTypes Observer { get; private set; }

		public bool IsSpectralIlluminant
		{
			get { return IlluminantType == IlluminantTypes.Spectral; }
		}

		public bool IsTristimulusIlluminant
		{
			// NotSet counts as neither spectral nor tristimulus.
			get { return IlluminantType != IlluminantTypes.NotSet && !IsSpectralIlluminant; }
		}

		#region IAttributeContainer Implementation

		public string Key
		{
			// The key is computed once by the registered key provider and cached; later changes to
			// name, type or values do not change it.
			get { return _key ?? (_key = GenerateKey()); }
		}

		private string GenerateKey()
		{
			return InjectionContainerHolder.GetInstance<IIlluminantColorKeyProvider>().GenerateKey(this);
		}

		/// <summary>
		/// Hash of first time seen additional data that may be useful to track
		/// </summary>
		public IAttributeDictionary Attributes
		{
			// Attributes are created on first read, so reading this property makes HasAttributes
			// true.
			get { return _attributes ?? GenerateAttributes(); }
		}

		private IAttributeDictionary GenerateAttributes()
		{
			return _attributes = InjectionContainerHolder.GetInstance<IAttributeDictionary>();
		}

		public bool HasAttributes
		{
			get { return _attributes != null; }
		}

		#endregion

		#region Equality Members

		public bool Equals(IlluminantColor other)
		{
			return Equals(other, false);
		}

		/// <summary>
		/// Name can be excluded, but attributes, type, observer and best spectral value must all
		/// match.
		/// </summary>
		public bool Equals(IlluminantColor other, bool ignoreName)
		{
			if (ReferenceEquals(null, other)) return false;
			if (ReferenceEquals(this, other)) return true;
			return (ignoreName || Equals(other.Name, Name)) && 
				   ((other._attributes == null || other._attributes.Count == 0) && (_attributes == null || _attributes.Count == 0) || Equals(other._attributes, _attributes)) &&
				   Equals(other.IlluminantType, IlluminantType) &&
				   Equals(other.Observer, Observer) &&
				   Equals(other.ColorValues.BestSpectral, ColorValues.BestSpectral);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			// Only exact IlluminantColor instances compare equal; a derived type never equals a
			// base instance.
			if (obj.GetType() != typeof(IlluminantColor)) return false;
			return Equals((IlluminantColor)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Name, attributes and color values are left out of the hash, so objects equal by either
				// Equals overload always hash alike.
				var result = IlluminantType.GetHashCode();
				result = (result*397) ^ Observer.GetHashCode();
				return result;
			}
		}

		public static bool operator ==(IlluminantColor left, IlluminantColor right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(IlluminantColor left, IlluminantColor right)
		{
			return !Equals(left, right);
		}

		#endregion

		#region IColorSpec Implementation

		// An illuminant is the spec of the colour values computed under it (the older form of ColorSpec),
		// so the colour factories take it where they take a spec.

		public string DefaultTristimulusName
		{
			get { return IsTristimulusIlluminant ? string.Format("{0}/{1}", IlluminantType, (int)Observer) : Name; }
		}

		IlluminantTypes IColorSpec.IlluminantType { get { return IlluminantType; } set { IlluminantType = value; } }

		ObserverTypes IColorSpec.Observer { get { return Observer; } set { Observer = value; } }

		public IColorValueSpectral SpectralIlluminant
		{
			get { return IsSpectralIlluminant ? ColorValues.BestSpectral : null; }
		}

		[field: OptionalField]
		public MeasurementGeometries MeasurementGeometry { get; set; }

		[field: OptionalField]
		public SpecMeasurementTypes MeasurementType { get; set; }

		[field: OptionalField]
		public MeasurementUVFilters MeasurementUVFilter { get; set; }

		[OptionalField]
		private CalibrationStandards? _calibrationStandard;
		public CalibrationStandards CalibrationStandard { get { return _calibrationStandard ?? CalibrationStandards.NotSet; } set { _calibrationStandard = value; } }

		[field: OptionalField]
		public bool IsNetProfiled { get; set; }

		[OptionalField]
		private int? _firstWavelength;
		[OptionalField]
		private int? _wavelengthIncrement;
		public int FirstWavelength { get { return _firstWavelength ?? -1; } set { _firstWavelength = value; } }
		public int WavelengthIncrement { get { return _wavelengthIncrement ?? -1; } set { _wavelengthIncrement = value; } }
		public bool HasMeasurementWavelengthSet { get { return _firstWavelength != null && _wavelengthIncrement != null; } }

		bool IColorSpec.Equals(IColorSpec other, bool ignoreName)
		{
			return Equals(other as IlluminantColor, ignoreName);
		}

		object ICloneable.Clone()
		{
			return ((IColorSpec)this).Clone();
		}

		IColorSpec IColorSpec.Clone()
		{
			var clone = (IlluminantColor)MemberwiseClone();
			clone.GenerateObjectId();
			return clone;
		}

		/// <summary>
		/// The illuminant of a spec: the spec itself when it is an illuminant, else the program's default
		/// illuminant of the same type and observer, else a new illuminant made from the spec.
		/// </summary>
		public static IlluminantColor FromColorSpec(IColorSpec colorSpec)
		{
			var illuminant = colorSpec as IlluminantColor;
			if (illuminant != null)
				return illuminant;
			if (colorSpec.IsSpectralIlluminant)
				return new IlluminantColor(colorSpec.Name, (ColorValueSpectral)colorSpec.SpectralIlluminant);
			var defaults = new[] { IlluminantStateTracker.DefaultD50Illuminant, IlluminantStateTracker.DefaultD65Illuminant, IlluminantStateTracker.DefaultAIlluminant, IlluminantStateTracker.DefaultF2Illuminant };
			return defaults.FirstOrDefault(d => d.IlluminantType == colorSpec.IlluminantType && d.Observer == colorSpec.Observer)
				?? new IlluminantColor(colorSpec.DefaultTristimulusName, colorSpec.IlluminantType, colorSpec.Observer);
		}

		#endregion
	}
}
