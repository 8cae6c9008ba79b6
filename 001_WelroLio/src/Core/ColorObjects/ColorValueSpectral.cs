/*
 * Holds a sampled spectrum: reflectance values on an evenly spaced wavelength grid starting at
 * FirstWavelength. GetReflectances re-windows the samples to another start and end on the same
 * grid, trimming samples or repeating the edge values. Display and log strings are cached on first
 * read. Equality compares the grid, the generated flag and every sample.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ColorObjects
{
    [Serializable]
    public class ColorValueSpectral : ColorValue, IColorValueSpectral
    {
        [NonSerialized]
        private string _displayValue;
        [NonSerialized]
        private string _logValue;

        public ColorValueSpectral(ColorValueGenerated isGenerated, IColorSpec colorSpec, double[] spectralValues, int firstWavelength, int wavelengthIncrement = 10) : base(ColorSpaces.Spectral, isGenerated, colorSpec)
        {
            // Rejecting null or empty arrays also keeps LastWavelength and the edge lookups in
            // GetReflectances from indexing an empty array.
            if(spectralValues == null || spectralValues.Length == 0)
            {
                throw new ArgumentException("spectralValues");
            }
            FirstWavelength = firstWavelength;
            WavelengthIncrement = wavelengthIncrement;
            // Keeps the caller's array without copying, so later changes to that array show
            // through.
            Reflectances = spectralValues;
        }

        /// <summary>
        /// Not part of Equals or GetHashCode.
        /// </summary>
        public bool IsEmissive { get; set; }

        public int FirstWavelength { get; private set; }

        public int WavelengthIncrement { get; private set; }

        public double[] Reflectances { get; private set; }

        public int LastWavelength
        {
            get
            {
                // 31 values starting at 400 with step 10 give 400 + 30 * 10 = 700.
                return FirstWavelength + ((Reflectances.Length - 1) * WavelengthIncrement);
            }
        }

        /// <summary>
        /// When both bounds lie on the stored grid, returns (lastWavelength - firstWavelength) /
        /// WavelengthIncrement + 1 values. Below the stored start the first value is repeated,
        /// beyond the stored end the last value is repeated, and inside the range samples are
        /// skipped. Offsets use integer division, so bounds off the grid are truncated.
        /// </summary>
        public double[] GetReflectances(int firstWavelength, int lastWavelength)
        {
            if(firstWavelength == FirstWavelength && lastWavelength == LastWavelength)
            {
                // An exact match returns a copy, so callers may change it freely.
                return Reflectances.ToArray();
            }
            var interpolatedReflectances = new List<double>();
            var preOffset = 0;
            int preCount;
            double preValue;
            int preIterator;
            // Example: for data stored from 400 to 700 at step 10, a requested start of 380 adds
            // (400 - 380) / 10 = 2 copies of the first value.
            if(firstWavelength < FirstWavelength)
            {
                preCount = (FirstWavelength - firstWavelength)/WavelengthIncrement;
                preValue = Reflectances[0];
                for(preIterator = 0; preIterator < preCount; preIterator++)
                {
                    interpolatedReflectances.Add(preValue);
                }
            } else if(firstWavelength > FirstWavelength)
            {
                // A requested start of 420 begins copying at index (420 - 400) / 10 = 2, dropping
                // the first two samples.
                preOffset = (firstWavelength - FirstWavelength)/WavelengthIncrement;
            }
            var endCount = Reflectances.Length;
            int endOffset;
            int postCount;
            // Shrinking: a requested end of 680 cuts (700 - 680) / 10 = 2 samples, so the loop
            // stops before index 29. Extending: an end of 720 adds 2 past the stored 31, for 33.
            if(lastWavelength < LastWavelength)
            {
                endOffset = (LastWavelength - lastWavelength)/WavelengthIncrement;
                endCount = endCount - endOffset;
            } else if(lastWavelength > LastWavelength)
            {
                postCount = (lastWavelength - LastWavelength)/WavelengthIncrement;
                endCount = endCount + postCount;
            }
            var reflectancesCount = Reflectances.Length;
            var finalValue = Reflectances[Reflectances.Length - 1];
            // Indexes past the stored array take the last value, which gives the right-hand
            // padding. For 380 to 720 the result has 2 + 33 = 35 values, one per 10 nm step.
            for(var iterator = preOffset; iterator < endCount; iterator++)
            {
                if(iterator >= reflectancesCount)
                {
                    interpolatedReflectances.Add(finalValue);
                } else
                {
                    interpolatedReflectances.Add(Reflectances[iterator]);
                }
            }
            return interpolatedReflectances.ToArray();
        }

        #region ColorValue

        public override string DisplayValue
        {
            get
            {
                // ToCsvList does culture-specific conversion to string format, good for UI.
                return _displayValue ?? (_displayValue = string.Format("{0} Refls: {1}", this.Reflectances.Length,
                    this.Reflectances.ToCsvList()));
            }
        }

        public override string[] CoordinateNames
        {
            get
            {
                throw new NotImplementedException("Should use numeric wavelengths instead.");
            }
        }

        #region Equatable

        public bool Equals(ColorValueSpectral other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // ColorSpec and IsEmissive are ignored, and the samples are compared element by
            // element.
            return Equals(other.IsGenerated, IsGenerated) && other.FirstWavelength == FirstWavelength && other.WavelengthIncrement == WavelengthIncrement && Reflectances.EqualsEnumerable(other.Reflectances);
        }

        public override string LogValue
        {
            get
            {
                // Uses the invariant culture, unlike DisplayValue, so the log text does not depend
                // on the current culture.
                return this._logValue ?? (this._logValue = string.Format("{0} Refls: {1}", this.Reflectances.Length, this.Reflectances.ToCsvListInvariantCulture()));
            }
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
            // Exact type only, so a subclass instance never compares equal.
            if (obj.GetType() != typeof(ColorValueSpectral))
            {
                return false;
            }
            return Equals((ColorValueSpectral) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // IsGenerated is left out of the hash. Equal values still hash alike, because
                // Equals only adds that flag as an extra requirement.
                int hashCode = FirstWavelength;
                hashCode = (hashCode*397) ^ WavelengthIncrement;
                // Hashes the values, so equal spectra held in separate arrays hash alike.
                if (Reflectances != null)
                {
                    foreach (var reflectance in Reflectances)
                    {
                        hashCode = (hashCode*397) ^ reflectance.GetHashCode();
                    }
                }
                return hashCode;
            }
        }

        /// <summary>
        /// Goes through static object.Equals, which treats two nulls as equal and one null as
        /// unequal before calling Equals(object).
        /// </summary>
        public static bool operator ==(ColorValueSpectral left, ColorValueSpectral right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(ColorValueSpectral left, ColorValueSpectral right)
        {
            return !Equals(left, right);
        }

        #endregion Equatable

        #endregion ColorValue
    }
}
