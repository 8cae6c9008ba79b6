/*
 * Turns a color value, or the fields that describe it, into a string key that starts with the
 * color space name. CMYK, CMYK+N, HTML, Munsell and XYZ keys are the space name alone, and RGB
 * uses the value's own ColorSpace. Lab, Lch and display RGB keys add the illuminant and, unless
 * the illuminant type is Spectral, the observer. A spec with a spectral illuminant also appends
 * its ObjectId. Spectral keys carry the first and last wavelength.
 */
namespace WelroLio.Core.ColorObjectSupport
{
    using WelroLio.Core.ColorObjects;
    using WelroLio.Core.Config;

    [InjectedSingleton]
    public class ColorValueKeyProvider : IColorValueKeyProvider
    {
        /// <summary>
        /// In these formats, {0} is always a color space name. Observer placeholders receive the
        /// enum's integer value, not its name.
        /// </summary>
        private const string DisplayRgbKeyFormat = "{0} DisplayIndex:{1} Illum:{2}";
        private const string DisplayRgbKeyFormatWithObserver = "{0} DisplayIndex:{1} Illum:{2}/{3}";
        private const string IlluminantColorIdFormat = "{0} {1}";
        private const string TristimulusKeyFormat = "{0} Illum:{1}";
        private const string TristimulusKeyFormatWithObserver = "{0} Illum:{1}/{2}";
        private const string SpectralKeyFormat = "{0} FirstWavelength:{1} LastWavelength:{2}";

        /// <summary>
        /// The key uses the enum's ToString, so renaming a ColorSpaces member changes every key
        /// built from it.
        /// </summary>
        public string GenerateKey(ColorSpaces colorSpace)
        {
            return colorSpace.ToString();
        }

        public string GenerateKey(IColorValueCmyk colorValue)
        {
            return GenerateKey(ColorSpaces.Cmyk);
        }

        public string GenerateKey(IColorValueCmykPlusN colorValue)
        {
            return GenerateKey(ColorSpaces.CmykPlusN);
        }

        public string GenerateKey(IColorValueHtml colorValue)
        {
            return GenerateKey(ColorSpaces.Html);
        }

        public string GenerateKey(IColorValueMunsell colorValue)
        {
            return GenerateKey(ColorSpaces.Munsell);
        }

        public string GenerateKey(IColorValueRgb colorValue)
        {
            return GenerateKey(colorValue.ColorSpace);
        }

        public string GenerateKey(IColorValueXyz colorValue)
        {
            return GenerateKey(ColorSpaces.Xyz);
        }

        /// <summary>
        /// The observer is left out only when illuminantType is Spectral. For example, display 2
        /// under D50 gives "Rgb DisplayIndex:2 Illum:D50/" followed by the observer number.
        /// </summary>
        private string GenerateKeyDisplayRgb(int displayIndex, IlluminantTypes illuminantType, ObserverTypes observer)
        {
            if (illuminantType == IlluminantTypes.Spectral)
            {
                return string.Format(DisplayRgbKeyFormat, GenerateKey(ColorSpaces.Rgb), displayIndex, illuminantType);
            }

            return string.Format(DisplayRgbKeyFormatWithObserver, GenerateKey(ColorSpaces.Rgb), displayIndex, illuminantType, (int)observer);
        }

        /// <summary>
        /// The branch tests colorSpec.IsSpectralIlluminant, which is separate from the
        /// IlluminantType check inside. When it holds, the spec's ObjectId is appended after a
        /// space, so different spectral illuminants produce different keys.
        /// </summary>
        public string GenerateKeyDisplayRgb(int displayIndex, IColorSpec colorSpec)
        {
            if (colorSpec.IsSpectralIlluminant)
            {
                return string.Format(IlluminantColorIdFormat, GenerateKeyDisplayRgb(displayIndex, colorSpec.IlluminantType, colorSpec.Observer), colorSpec.ObjectId);
            }

            return GenerateKeyDisplayRgb(displayIndex, colorSpec.IlluminantType, colorSpec.Observer);
        }

        public string GenerateKey(IColorValueDisplayRgb colorValue)
        {
            return GenerateKeyDisplayRgb(colorValue.DisplayIndex, colorValue.ColorSpec);
        }

        public string GenerateKeyLab(IlluminantTypes illuminantType, ObserverTypes observer)
        {
            return GenerateKeyTristimulus(ColorSpaces.Lab, illuminantType, observer);
        }

        /// <summary>
        /// For example, Lab under a Spectral illuminant gives "Lab Illum:Spectral", while Lab under
        /// D50 gives "Lab Illum:D50/" followed by the observer number.
        /// </summary>
        private string GenerateKeyTristimulus(ColorSpaces colorSpace, IlluminantTypes illuminantType, ObserverTypes observer)
        {
            if (illuminantType == IlluminantTypes.Spectral)
            {
                return string.Format(TristimulusKeyFormat, GenerateKey(colorSpace), illuminantType);
            }

            return string.Format(TristimulusKeyFormatWithObserver, GenerateKey(colorSpace), illuminantType, (int)observer);
        }

        public string GenerateKeyLab(IColorSpec colorSpec)
        {
            return GenerateKeyTristimulus(ColorSpaces.Lab, colorSpec);
        }

        /// <summary>
        /// The ObjectId suffix rule here matches the display RGB one, so Lab and Lch keys also
        /// separate spectral illuminants.
        /// </summary>
        private string GenerateKeyTristimulus(ColorSpaces colorSpace, IColorSpec colorSpec)
        {
            if (colorSpec.IsSpectralIlluminant)
            {
                return string.Format(IlluminantColorIdFormat, GenerateKeyTristimulus(colorSpace, colorSpec.IlluminantType, colorSpec.Observer), colorSpec.ObjectId);
            }

            return GenerateKeyTristimulus(colorSpace, colorSpec.IlluminantType, colorSpec.Observer);
        }

        public string GenerateKey(IColorValueLab colorValue)
        {
            return GenerateKeyLab(colorValue.ColorSpec);
        }

        /// <summary>
        /// This equals the key GenerateKey gives a Lab value whose spec is D50 with observer Two
        /// and no spectral illuminant.
        /// </summary>
        public string D50LabKey
        {
            get { return GenerateKeyLab(IlluminantTypes.D50, ObserverTypes.Two); }
        }

        public string GenerateKeyLch(IlluminantTypes illuminantType, ObserverTypes observer)
        {
            return GenerateKeyTristimulus(ColorSpaces.Lch, illuminantType, observer);
        }

        public string GenerateKeyLch(IColorSpec colorSpec)
        {
            return GenerateKeyTristimulus(ColorSpaces.Lch, colorSpec);
        }

        public string GenerateKey(IColorValueLch colorValue)
        {
            return GenerateKeyLch(colorValue.ColorSpec);
        }

        public string D50LchKey
        {
            get { return GenerateKeyLch(IlluminantTypes.D50, ObserverTypes.Two); }
        }

        /// <summary>
        /// For example, GenerateKeySpectral(380, 730) returns "Spectral FirstWavelength:380
        /// LastWavelength:730". The wavelength increment is not part of the key, so curves with the
        /// same bounds but different step sizes share a key.
        /// </summary>
        public string GenerateKeySpectral(int firstWavelength, int lastWavelength)
        {
            return string.Format(SpectralKeyFormat, GenerateKey(ColorSpaces.Spectral), firstWavelength, lastWavelength);
        }

        public string GenerateKey(IColorValueSpectral colorValue)
        {
            return GenerateKeySpectral(colorValue.FirstWavelength, colorValue.LastWavelength);
        }
    }
}
