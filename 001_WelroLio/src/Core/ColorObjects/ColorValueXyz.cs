/*
 * Stores CIE XYZ tristimulus values, mapping X, Y and Z to the base class's first, second and
 * third coordinates.
 */
using System;

namespace WelroLio.Core.ColorObjects
{
    [Serializable]
    public class ColorValueXyz : ColorValueTristimulus, IColorValueXyz
    {
        public ColorValueXyz(ColorValueGenerated isGenerated, IColorSpec colorSpec, double x, double y, double z) : base(ColorSpaces.Xyz, isGenerated, colorSpec, x, y, z)
        {
        }

        public double X { get { return Coord1; } }
        public double Y { get { return Coord2; } }
        public double Z { get { return Coord3; } }

        public override string[] CoordinateNames { get { return new[] { "X", "Y", "Z" }; } }
    }
}
