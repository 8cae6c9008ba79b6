/*
 * Holds an immutable pair of bounds with value equality, so equal instances match through Equals,
 * ==, != and hashing alike.
 */
using System.ComponentModel;

namespace WelroLio.Core.Utility
{
    [ImmutableObject(true)]
    public class CoordinateRange
    {
        public CoordinateRange(double minimum, double maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public double Minimum { get; private set; }

        public double Maximum { get; private set; }

        public double Size
        {
            // The constructor enforces no ordering, so a range built with its minimum above its
            // maximum has a negative size.
            get { return Maximum - Minimum; }
        }

        public bool Equals(CoordinateRange other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Bounds are compared with exact double equality, so 0.1+0.2 and 0.3 count as
            // different bounds.
            return other.Minimum == Minimum && other.Maximum == Maximum;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type check means an instance of a derived class never equals a
            // CoordinateRange.
            if (obj.GetType() != typeof(CoordinateRange)) return false;
            return Equals((CoordinateRange)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplying by 397 before the XOR usually keeps swapped bounds such as (1,2) and
                // (2,1) from hashing alike, and unchecked lets the product wrap instead of
                // throwing.
                return (Minimum.GetHashCode() * 397) ^ Maximum.GetHashCode();
            }
        }

        public static bool operator ==(CoordinateRange left, CoordinateRange right)
        {
            // With two arguments this resolves to the static object.Equals. That method treats two
            // nulls as equal and one null as unequal, and otherwise calls the override.
            return Equals(left, right);
        }

        public static bool operator !=(CoordinateRange left, CoordinateRange right)
        {
            return !Equals(left, right);
        }
    }
}
