/*
 * Builds the string keys that identify color specifications: tristimulus specs join the illuminant
 * name and the observer's integer value with a slash, and spectral illuminants put the object id
 * in parentheses after the Spectral illuminant name.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;

namespace WelroLio.Core.ColorObjectSupport {

  [InjectedSingleton]
  public class ColorSpecKeyProvider : IColorSpecKeyProvider {
    public const string SystemColorSpecFormat = "{0}/{1}";
    private const string SpectralColorSpecFormat = "{0} ({1})";

    public string GenerateTristumulusKey(IlluminantTypes illuminantType, ObserverTypes observer) {
      return string.Format(
        SystemColorSpecFormat,
        illuminantType,
        (int)observer);
    }

    public string GenerateSpectralIlluminantKey(string objectId) {
      return string.Format(
        SpectralColorSpecFormat,
        IlluminantTypes.Spectral,
        objectId);
    }
  }
}
