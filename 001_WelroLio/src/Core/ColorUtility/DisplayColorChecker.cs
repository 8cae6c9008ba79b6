using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Interop;
using WelroLio.Core.ColorObjectSupport;
using IColorValueProvider = WelroLio.Core.ColorObjectSupport.IColorValueProvider;

namespace WelroLio.Core.ColorUtility
{

	[InjectedSingleton] // For thread handling simplicity, stick with injected singleton
	public class DisplayColorChecker : IDisplayColorChecker
	{
		private readonly IColorValueProvider _colorValueProvider;
		private readonly IDisplayGamutInfoProvider _displayGamutInfoProvider;

		public DisplayColorChecker(IColorValueProvider colorValueProvider, IDisplayGamutInfoProvider displayGamutInfoProvider)
		{
			_colorValueProvider = colorValueProvider;
			_displayGamutInfoProvider = displayGamutInfoProvider;
		}

		/// <summary>
		/// Fills all three display keys on color.DisplayColorValues, in order: Lab first, because
		/// the gamut lookup reads DisplayColorValues and needs that key already set.
		/// </summary>
		public void CheckForDisplayValues(IColor color, DisplayGamutConditionsSet displayGamutConditionsSet)
		{
			// There is no XBuffers value, for some reason.
			// Always set both KeyLab and Key Gamut Info even if its not out of gamut, because we cache them in ColorValues also

			// The IColorValueProvider functions will add a measured value to Not A Measurement if necessary.
			var colorValueLab = _colorValueProvider.GetOrGenerateLabForColorSpec(color.ColorValues, displayGamutConditionsSet.LightingSpec);
			color.DisplayColorValues.DisplayLabKey = colorValueLab.DefaultKey;

			var displayGamutInfo = _displayGamutInfoProvider.GetOrGenerateDisplayGamutInfo(color.DisplayColorValues, 
				displayGamutConditionsSet.DisplayIndex, displayGamutConditionsSet.DeltaETolerance);
			color.DisplayColorValues.DisplayGamutInfoKey = displayGamutInfo.DefaultKey;

			var displayRgb =  _colorValueProvider.GetOrGenerateDisplayRgb(color.ColorValues, displayGamutConditionsSet.DisplayIndex, displayGamutConditionsSet.LightingSpec);
			color.DisplayColorValues.DisplayRgbKey = displayRgb.DefaultKey;
		}		
	}
}
