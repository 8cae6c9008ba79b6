/*
 * Measures how far apart two colours are. For each colour, the Lab value under a lighting spec is
 * fetched or generated through the colour value provider. The pair of Lab values then goes to the
 * formula the tolerance selects. Both colour overloads end in GetLabDeltaE, which dispatches to
 * the matching calculation on the injected wrapper.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjectSupport;
using IColorValueProvider = WelroLio.Core.ColorObjectSupport.IColorValueProvider;
using WelroLio.Core.Interop;
using WelroLio.Core.Utility;
using System;

namespace WelroLio.Core.ColorUtility
{
	[InjectedSingleton]	// For thread handling simplicity, stick with injected singleton
	public class DeltaEUtility : IDeltaEUtility
	{
		private readonly IPrismWrapper _prismWrapper;
		private readonly IColorValueProvider _colorValueProvider;

		public DeltaEUtility(IPrismWrapper prismWrapper, IColorValueProvider colorValueProvider)
		{
			_prismWrapper = prismWrapper;
			_colorValueProvider = colorValueProvider;
		}

		public double GetColorDeltaE(IColor color1, IColor color2, IDeltaETolerance deltaETolerance, IColorSpec lightingSpec)
		{
			var color1Lab = _colorValueProvider.GetOrGenerateLabForColorSpec(color1.ColorValues, lightingSpec);
			var color2Lab = _colorValueProvider.GetOrGenerateLabForColorSpec(color2.ColorValues, lightingSpec);

			// Both Lab values come from the same lighting spec, so the difference compares like
			// with like.
			var deltaE = GetLabDeltaE(color1Lab.L, color1Lab.A, color1Lab.B, color2Lab.L, color2Lab.A, color2Lab.B, deltaETolerance);
			return deltaE;
		}

		/// <summary>
		/// Without a lighting of its own, the difference is taken under D50.
		/// </summary>
		public double GetColorDeltaE(IColor color1, IColor color2, IDeltaETolerance deltaETolerance)
		{
			return GetColorDeltaE(color1, color2, deltaETolerance, Models.ColorSpecListModel.DefaultD50ColorSpec);
		}

		public double GetLabDeltaE(double lab1L, double lab1A, double lab1B, double lab2L, double lab2A, double lab2B, IDeltaETolerance deltaETolerance)
		{
			switch (deltaETolerance.DeltaECalculation)
			{
				// The tolerance's DeltaECalculation picks the formula, and its L, C and H
				// constants weight the lightness, chroma and hue terms.
				case DeltaECalculations.CIE2000:
					return _prismWrapper.CalculateDeltaE2000(lab1L, lab1A, lab1B, lab2L, lab2A, lab2B,
														   deltaETolerance.LConstant, deltaETolerance.CConstant, deltaETolerance.HConstant);
				case DeltaECalculations.CIE94:
					return _prismWrapper.CalculateDeltaE94(lab1L, lab1A, lab1B, lab2L, lab2A, lab2B,
														 deltaETolerance.LConstant, deltaETolerance.CConstant, deltaETolerance.HConstant);
				case DeltaECalculations.CMC:
					// CMC takes only the lightness and chroma constants; the hue constant is not
					// passed.
					return _prismWrapper.CalculateDeltaECMC(lab1L, lab1A, lab1B, lab2L, lab2A, lab2B,
														  deltaETolerance.LConstant, deltaETolerance.CConstant);
				// LabCH takes no tolerance constants at all.
				case DeltaECalculations.LabCH:
					return _prismWrapper.CalculateDeltaELabCH(lab1L, lab1A, lab1B, lab2L, lab2A, lab2B);
			}
			// Any calculation not listed in the switch falls through to here and throws instead of
			// returning a value.
			throw new ApplicationException("Unhandled deltaETolerance.DeltaECalculation");
		}
	}
}
