/*
 * Produces string keys, either for an IlluminantColor or for a spectral illuminant given by an
 * object id.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ColorObjectSupport
{
    public interface IIlluminantColorKeyProvider
    {
        string GenerateKey(IlluminantColor illuminantColor);
        string GenerateSpectralIlluminantKey(string objectId);
    }
}
