/*
 * Declares the contract for blending two colors, given as auto-value colors or spectral values,
 * into a list of step colors, and for building palettes from a fixed set of mix colors.
 */
using System.Collections.Generic;

namespace WelroLio.Core.Relations
{
	using ColorObjects;

	public interface IColorMixer
	{
		List<Color> GetMixedColors(IColorAutoValueBase baseColor, IColorAutoValueBase mixColor, int desiredMixSteps);
		List<Color> GetMixedColors(ColorValueSpectral baseSpectralValue, ColorValueSpectral mixSpectralValue, int desiredMixSteps);

		List<Color> FixedMixColors { get; }
		List<Palette> CreateFixedMixPalettes(Color sourceColor, Palette parentPalette, int desiredMixSteps);
		Palette CreateFixedMixPalette(Color sourceColor, Color fixedColor, Palette parentPalette, int desiredMixSteps);
	}
}
