using WelroLio.Core.ColorObjectSupport;

namespace WelroLio.Core.ColorObjects
{
    /// <summary>
    /// A colour whose values in other spaces are made on demand: ColorAutoValueBase (centroids) and Color.
    /// </summary>
    public interface IColorAutoValueBase
    {
        bool HasColorValues { get; }
        IColorValueAutoProvider AutoColorValues { get; }
        Centroid Centroid { get; }
        int CentroidNumber { get; }
    }
}
