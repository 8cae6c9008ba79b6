using WelroLio.Core.Utility;

namespace WelroLio.Core.ColorObjects {
    /// <summary>
    /// Specialized colorimeter- and computation-derived color data such as L*a*b* and sRGB.
    /// 
    /// Could be displayed on a display using colorprofiler or as seen through a camera with colorprofiler. 
    /// </summary>
    public interface IColorValueTristimulus : IColorValue {
        /// <summary>
        /// Coord1 to Coord3 give generic access to the three channels, and Coords holds the same
        /// three values in order.
        /// </summary>
        double Coord1 { get; }
        double DisplayCoord1 { get; }
        double Coord2 { get; }
        double DisplayCoord2 { get; }
        double Coord3 { get; }
        double DisplayCoord3 { get; }

        double[] Coords { get; }

        string DisplayValueWithIlluminant { get; }
    }
}
