/*
 * Carries the colors found missing during a palette set merge, split into spectral and sRGB lists.
 * The constructor stores the lists it is given, and the properties return those same lists.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;

namespace WelroLio.Core.Serialization
{
	/// <summary>
	/// Exception gets thrown when there is a PaletteSet merge error
	/// </summary>
	public class PaletteMergeException : System.ApplicationException
    {
        readonly List<Color> _missingSpectralColors;
        readonly List<Color> _missingSrgbColors;

        public PaletteMergeException(string message, List<Color> missingSpectralColors, List<Color> missingSrgbColors)
            : base(message)
        {
            _missingSpectralColors = missingSpectralColors;
            _missingSrgbColors = missingSrgbColors;
        }

        public List<Color> MissingSpectralColors
        {
            get { return _missingSpectralColors; }
        }

        public List<Color> MissingSrgbColors
        {
            get { return _missingSrgbColors; }
        }
    }
}
