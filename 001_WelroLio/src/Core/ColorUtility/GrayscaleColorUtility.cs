/*
 * Computes a weighted gray level from RGB bytes and derives a contrasting shade from it: light
 * inputs are darkened, and dark inputs are lightened to at least 150 per channel.
 */
using System;
using System.Windows.Media;
using WelroLio.Core.Config;

namespace WelroLio.Core.ColorUtility {
    [InjectedSingleton]
    public class GrayscaleColorUtility : IGrayscaleColorUtility {
        /// <summary>
        /// The weights sum to 1.0, so the gray level stays within 0 to 1; e.g. pure white gives 1.0
        /// and pure red gives 0.3.
        /// </summary>
        private const double GrayscaleRgbRFactor = .3;
        private const double GrayscaleRgbGFactor = .59;
        private const double GrayscaleRgbBFactor = .11;
        private const double GrayscaleLightColorFactor = 0.40;
        private const double GrayscaleDarkColorFactor = 1.8;

        public double ConvertRgbToGrayscale(byte r, byte g, byte b) {
            double grayValue = (r/255d*GrayscaleRgbRFactor) + (g/255d*GrayscaleRgbGFactor) + (b/255d*GrayscaleRgbBFactor);
            return grayValue;
        }

        public Color ConvertRgbToShadedGrayscale(byte r, byte g, byte b) {
            var grayValue = ConvertRgbToGrayscale(r, g, b);
            // e.g. RGB 200,200,200 gives gray 0.78, so each channel becomes 80; Convert.ToByte
            // rounds the product to the nearest integer.
            if (grayValue > 0.5) {
                r = Convert.ToByte(r * GrayscaleLightColorFactor);
                g = Convert.ToByte(g * GrayscaleLightColorFactor);
                b = Convert.ToByte(b * GrayscaleLightColorFactor);
            }
            else {
                // Scaled channels are capped at 255 and raised to at least 150; e.g. a channel of
                // 50 scales to 90 and is lifted to 150, while 120 scales to 216.
                r = Convert.ToByte(Math.Max(150, Math.Min(255, r * GrayscaleDarkColorFactor)));
                g = Convert.ToByte(Math.Max(150, Math.Min(255, g * GrayscaleDarkColorFactor)));
                b = Convert.ToByte(Math.Max(150, Math.Min(255, b * GrayscaleDarkColorFactor)));
            }

            return new Color {R = r, G = g, B = b, A = 255};
        }
    }
}
