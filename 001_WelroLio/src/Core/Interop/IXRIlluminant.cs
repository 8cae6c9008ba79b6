namespace WelroLio.Core.Interop
{
    /// <summary>
    /// A native illuminant, standard or from a spectral curve.
    /// </summary>
    public interface IXRIlluminant : IXRBase
    {
    }
}
