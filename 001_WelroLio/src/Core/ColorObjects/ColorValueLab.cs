/*
 * Lab and LCh values stored as three-coordinate tristimulus values, with the base coordinates
 * named in each space's terms; Lab can also look up its nearest centroid.
 */
using System;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.Config;

namespace WelroLio.Core.ColorObjects
{
    [Serializable]
    public class ColorValueLab : ColorValueTristimulus, IColorValueLab
    {
        public ColorValueLab(ColorValueGenerated isGenerated, IColorSpec colorSpec, double l, double a, double b) : base(ColorSpaces.Lab, isGenerated, colorSpec, l, a, b)
        {
        }

        /// <summary>
        /// Coord1 to Coord3 hold L*, a* and b* in constructor order.
        /// </summary>
        public double L { get { return Coord1; } }
        public double A { get { return Coord2; } }
        public double B { get { return Coord3; } }

        public override string[] CoordinateNames { get { return new[] { "L*", "a*", "b*" }; } }

        /// <summary>
        /// The named hue region (centroid) closest to this D50/2 Lab value.
        /// </summary>
        public Centroid Centroid
        {
            // Resolves the provider from the injection container and searches again on every read;
            // nothing is cached.
            get { return InjectionContainerHolder.GetInstance<ICentroidProvider>().GetClosestCentroid(this); }
        }
    }

    [Serializable]
    public class ColorValueLch : ColorValueTristimulus, IColorValueLch
    {
        public ColorValueLch(ColorValueGenerated isGenerated, IColorSpec colorSpec, double lchL, double lchC, double lchH) : base(ColorSpaces.Lch, isGenerated, colorSpec, lchL, lchC, lchH)
        {
        }

        /// <summary>
        /// Coord1 to Coord3 hold lightness, chroma and hue in constructor order.
        /// </summary>
        public double L { get { return Coord1; } }
        public double C { get { return Coord2; } }
        public double H { get { return Coord3; } }

        public override string[] CoordinateNames { get { return new[] { "L*", "C*", "h" }; } }
    }
}
