using System;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ColorObjects
{
	/// <summary>
	/// Illuminant Color Object that handles all types of custom and predefined tristimulus and spectral illuminants
	/// </summary>
	[Serializable]
	public class IlluminantColor : ColorBase, IAttributeContainer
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
			// true and changes equality against an object that never read it.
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
				   Equals(other._attributes, _attributes) &&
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
				// Name and color values are left out of the hash, so objects equal by either
				// Equals overload always hash alike.
				var result = _attributes != null ? _attributes.GetHashCode() : 0;
				result = (result*397) ^ IlluminantType.GetHashCode();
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

		/// <summary>The colour spec of this illuminant, for the colour values and factories that take an IColorSpec.</summary>
		public static implicit operator ColorSpec(IlluminantColor illuminant) => illuminant == null ? null : illuminant.IsSpectralIlluminant ? new ColorSpec(illuminant.Name, illuminant.ColorValues.BestSpectral) { ObjectId = illuminant.ObjectId } : new ColorSpec(illuminant.IlluminantType, illuminant.Observer);
	}
}
