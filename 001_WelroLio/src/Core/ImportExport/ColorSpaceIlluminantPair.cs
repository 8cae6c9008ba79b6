/*
 * Immutable pairing of a color space with an illuminant color, with a ToString that shows both
 * values.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ImportExport {
    public class ColorSpaceIlluminantPair {
        public ColorSpaceIlluminantPair(ColorSpaces colorSpace, IlluminantColor illuminant) {
            ColorSpace = colorSpace;
            Illuminant = illuminant;
        }

        public ColorSpaces ColorSpace { get; private set; }

        public IlluminantColor Illuminant { get; private set; }

        public override string ToString()
        {
            return string.Format("ColorSpace: {0}, Illuminant: {1}", ColorSpace, Illuminant);
        }
    }
}
