using System;
using System.Collections.Generic;
using StructureMap;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.Config;
using WelroLio.Core.Interop;
using WelroLio.Core.StateTrackers;


namespace WelroLio.Core.Relations
{
	[InjectedSingleton]
	public class ColorMixer : IColorMixer
	{
		private readonly IPrismWrapper _prismWrapper;
		private readonly IProfileUtility _profileUtility;
		private readonly IPaletteFactory _paletteFactory;
		private readonly IColorFactory _colorFactory;
		
		/// <summary>
		/// Static cache shared by all instances, built once and lazily by InitFixedColors.
		/// </summary>
		private static List<Color> _fixedMixColors;

		public ColorMixer(IPrismWrapper prismWrapper, IProfileUtility profileUtility, IPaletteFactory paletteFactory, IColorFactory colorFactory)
		{
			_prismWrapper = prismWrapper;
			_profileUtility = profileUtility;
			_paletteFactory = paletteFactory;
			_colorFactory = colorFactory;
		}

		public List<Color> GetMixedColors(IColorAutoValueBase baseColor, IColorAutoValueBase mixColor, int desiredMixSteps)
		{
			return GetMixedColors(baseColor.AutoColorValues.BestSpectral, mixColor.AutoColorValues.BestSpectral, desiredMixSteps);
		}
		
		public List<Color> GetMixedColors(ColorValueSpectral baseSpectralValue, ColorValueSpectral mixSpectralValue , int desiredMixSteps)
		{
			var results = new List<Color>();
			string path = _profileUtility.GetLabProfilePath();
			string thirdProfilePath = _prismWrapper.GetDefaultDisplayProfilePath();

			// The engine may lower stepCount to the number of steps it can produce; only the
			// smaller of requested and produced is read.
			int stepCount = desiredMixSteps;
			// Reflectances are sampled from 380 to 730 nm, and the results are rebuilt starting at
			// 380 nm to match.
			IntPtr varContext = _prismWrapper.CreateVarianceEngine(baseSpectralValue.GetReflectances(380, 730), 
                mixSpectralValue.GetReflectances(380, 730), path, thirdProfilePath, ref stepCount);

			// A zero handle means the engine could not be created, and an empty list is returned.
			if (varContext != IntPtr.Zero)
			{
				int minCount = desiredMixSteps > stepCount ? stepCount : desiredMixSteps;

				for (int i = 0; i < minCount; ++i)
				{
					var reflectance = _prismWrapper.GetVarianceValue(varContext, i);
					var newDataStat = _colorFactory.CreateFromSpectral(ColorValueGenerated.Yes, reflectance, 380);
					results.Add(newDataStat);
				}

				// The engine is released only after all values are read; an exception inside the
				// loop skips the release.
				_prismWrapper.ReleaseVarianceEngine(varContext);
			}

			return results;
		}

        /// <summary>
        /// Some predefined colours used for creating fixed mixed colours, eg. darker, lighter, etc.
        /// They are defined in CIE L* a* b* (Illuminant D50)
        /// </summary>
		public List<Color> FixedMixColors
		{
			get
			{
				InitFixedColors();
				return _fixedMixColors;
			}
		}

		/// <summary>
		/// Creates palettes of colors that are the result of mixing the source color with each of the predefined fixed colors.
		/// </summary>
        /// <param name="sourceColor">The origin color for the mixes.</param>
        /// <param name="parentPalette">The palette containing the source color.</param>
        /// <param name="desiredMixSteps">The desired number of increments in the range 0.0 - 100%.</param>
        /// <returns>A list of new color lists that are the mix of the source color and a predefined fixed color.</returns>
		public List<Palette> CreateFixedMixPalettes(Color sourceColor, Palette parentPalette, int desiredMixSteps)
		{
			InitFixedColors();
			var palettes = new List<Palette>();

			foreach (var color in _fixedMixColors)
			{
				var palette = CreateFixedMixPalette(sourceColor, color, parentPalette, desiredMixSteps);

				if (palette != null)
				{
					palettes.Add(palette);
				}
			}

			return palettes;
		}

		/// <summary>
		/// Creates a palette of colors that are the result of mixing the source color with the given fixed color.
		/// </summary>
        /// <param name="sourceColor">The origin color for the mixes.</param>
        /// <param name="fixedColor">The color to mix the source color with.</param>
        /// <param name="parentPalette">The palette containing the source color.</param>
        /// <param name="desiredMixSteps">The desired number of increments in the range 0.0 - 100%.</param>
        /// <returns>The new palette, or <c>null</c> if fewer than the desired number of mixes could be made.</returns>
        public Palette CreateFixedMixPalette(Color sourceColor, Color fixedColor, Palette parentPalette, int desiredMixSteps)
		{
            var mixedColors = GetMixedColors(sourceColor, fixedColor, desiredMixSteps);

			// A palette with fewer mixes than requested is dropped, so CreateFixedMixPalettes may
			// return fewer palettes than fixed colors.
			if (mixedColors.Count < desiredMixSteps)
			{
				return null;
			}

			var palette = _paletteFactory.CreateRelationPalette(fixedColor.Name, sourceColor, parentPalette, mixedColors);

			return palette;
		}

		private void InitFixedColors()
		{
			// The null check has no locking, so concurrent first calls may each build the list.
			if (_fixedMixColors == null)
			{
				// Each fixed color is a D50 Lab point: near white, black, mid grey, and extreme
				// red, green, blue and yellow chroma.
				_fixedMixColors = new List<Color>
				{
					CreateFromLab(WelroLio.Properties.Resources.ColorMixer_lighter, 99, 0, 0),
					CreateFromLab(WelroLio.Properties.Resources.ColorMixer_darker, 0, 0, 0),
					CreateFromLab(WelroLio.Properties.Resources.ColorMixer_less_vibrant, 50, 0, 0),
					CreateFromLab(WelroLio.Properties.Resources.ColorMixer_redder, 75, 127, 127),
					CreateFromLab(WelroLio.Properties.Resources.ColorMixer_greener, 65, -128, 0),
					CreateFromLab(WelroLio.Properties.Resources.ColorMixer_bluer, 40, 16, -128),
					CreateFromLab(WelroLio.Properties.Resources.ColorMixer_yellower, 80, 1, 127)
				};
			}
		}
		
		private Color CreateFromLab(string name, double l, double a, double b)
		{
			return _colorFactory.CreateFromLab(ColorValueGenerated.No, IlluminantStateTracker.DefaultD50Illuminant, l, a, b).WithName(name);
		}
    }
}
