/*
 * Builds a text key for an illuminant color: spectral illuminants are keyed by their object id,
 * and the others by their illuminant type and the observer's number.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;

namespace WelroLio.Core.ColorObjectSupport {
   [InjectedSingleton]
   public class IlluminantColorKeyProvider : IIlluminantColorKeyProvider {
      private const string SystemIlluminantFormat = "{0}/{1}";
      private const string SpectralIlluminantFormat = "{0} ({1})";

      public string GenerateKey(IlluminantColor illuminantColor) {
         if (illuminantColor.IsSpectralIlluminant)
            return GenerateSpectralIlluminantKey(illuminantColor.ObjectId);

         // A non-spectral illuminant with an unset type or an unset observer has no key, so null
         // is returned.
         if (illuminantColor.IlluminantType == IlluminantTypes.NotSet || illuminantColor.Observer == ObserverTypes.NotSet)
            return null;

         // The observer is cast to int, so the key holds its number and not its name; a type
         // printing as X with observer value N gives "X/N".
         return string.Format(SystemIlluminantFormat, illuminantColor.IlluminantType, (int)illuminantColor.Observer);
      }

      public string GenerateSpectralIlluminantKey(string objectId) {
         return string.Format(SpectralIlluminantFormat, IlluminantTypes.Spectral, objectId);
      }
   }
}
