/*
 * Identifies one set of display gamut conditions: a Delta E tolerance and a lighting spec held by
 * the base class, plus a display index. Equality and hashing combine all three, so equal sets hash
 * alike.
 */
using System;

namespace WelroLio.Core.ColorObjects
{
    [Serializable]
    [IsImmutable]
    public class DisplayGamutConditionsSet : BaseConditionsSet
    {
        public DisplayGamutConditionsSet(int displayIndex, IDeltaETolerance deltaETolerance, IColorSpec lightingSpec)
            : base(deltaETolerance, lightingSpec)
        {
            DisplayIndex = displayIndex;
        }

        public int DisplayIndex { get; private set; }

        public override string ToString()
        {
            return string.Format("{0}, DisplayIndex: {1}", base.ToString(), DisplayIndex);
        }

        public bool Equals(DisplayGamutConditionsSet other)
        {
            if(ReferenceEquals(null, other))
            {
                return false;
            }

            if(ReferenceEquals(this, other))
            {
                return true;
            }

            // Tolerance and lighting spec are compared with object.Equals, so two nulls match, and
            // a DeltaETolerance compares by its settings rather than by its name.
            return Equals(other.DeltaETolerance, this.DeltaETolerance) && Equals(other.LightingSpec, LightingSpec) && other.DisplayIndex == DisplayIndex;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Null parts count as 0. With index 2 and both parts null, 2 * 397 = 794, then 794
                // * 397 = 315218.
                int result = DisplayIndex;
                result = (result * 397) ^ (this.DeltaETolerance != null ? this.DeltaETolerance.GetHashCode() : 0);
                result = (result * 397) ^ (LightingSpec != null ? LightingSpec.GetHashCode() : 0);
                return result;
            }
        }

        public override bool Equals(object obj)
        {
            if(ReferenceEquals(null, obj))
            {
                return false;
            }
            if(ReferenceEquals(this, obj))
            {
                return true;
            }
            if(obj.GetType() != typeof(DisplayGamutConditionsSet))
            {
                return false;
            }
            return Equals((DisplayGamutConditionsSet)obj);
        }
    }
}
