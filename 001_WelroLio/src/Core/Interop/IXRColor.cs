/*
 * Declares a disposable native color wrapper that exposes its color space, coordinates and binary
 * serialization. Spectral parameters are set as a start and a step but are read back with an end
 * as well.
 */
namespace WelroLio.Core.Interop
{
    public interface IXRColor : IXRBase
    {
        XRColorSpace ColorSpace { get; }
        void SetSpectralParams(double spectralStart, double spectralStep);
        void GetSpectralParams(out double spectralStart, out double spectralEnd, out double spectralStep);
        double[] Coordinates { get; }
        byte[] SerializeToBinary();
    }
}
