/*
 * Answers whether a color's display Lab value falls outside the current display's gamut at the
 * selected delta E tolerance. It caches each answer in itself, a dictionary keyed by display
 * index, tolerance and Lab. On a miss the factory computes the answer and it is stored; entries
 * can also be preloaded through Add. The tolerance source can be swapped after construction.
 */
using System.Collections.Generic;
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ColorObjectSupport
{
	public class DisplayGamutInfoAutoProvider : Dictionary<string, DisplayGamutInfo>, IDisplayGamutInfoAutoProvider
	{
		private readonly IColorValueAutoProvider _colorValues;
		private readonly IDisplayGamutInfoKeyProvider _displayGamutInfoKeyProvider;
		private readonly ICurrentDisplayIndexProvider _currentDisplayIndexProvider;
		private readonly IDisplayGamutInfoFactory _displayGamutInfoFactory;
		private ISelectedDeltaEToleranceProvider _deltaEToleranceProvider;

		public DisplayGamutInfoAutoProvider(
			IColorValueAutoProvider colorValues, 
			IDisplayGamutInfoKeyProvider displayGamutInfoKeyProvider,
			ICurrentDisplayIndexProvider currentDisplayIndexProvider,
			IDisplayGamutInfoFactory displayGamutInfoFactory,
			ISelectedDeltaEToleranceProvider initialDeltaEToleranceProvider)
		{
			_colorValues = colorValues;
			_currentDisplayIndexProvider = currentDisplayIndexProvider;
			_displayGamutInfoFactory = displayGamutInfoFactory;
			_displayGamutInfoKeyProvider = displayGamutInfoKeyProvider;
			_deltaEToleranceProvider = initialDeltaEToleranceProvider;
		}

		public void SetDeltaEToleranceProvider(ISelectedDeltaEToleranceProvider deltaEToleranceProvider)
		{
			_deltaEToleranceProvider = deltaEToleranceProvider;
		}

		/// <summary>
		/// Null when the color has no values. Because the key is built from all three current
		/// inputs, a change of display or tolerance creates a new entry instead of overwriting an
		/// old one.
		/// </summary>
		public bool? IsOutOfGamutForDisplay
		{
			get
			{
				if (!_colorValues.HasValues)
					return null;

				var displayIndex = _currentDisplayIndexProvider.CurrentDisplayIndex;
				var tolerance = _deltaEToleranceProvider.SelectedTolerance;
				var displayLab = _colorValues.DisplayLab;

				var key = _displayGamutInfoKeyProvider.GenerateKey(displayIndex, tolerance, displayLab);
				DisplayGamutInfo info;
                if (!TryGetValue(key, out info))
				{
					info = _displayGamutInfoFactory.CreateDisplayGamutInfo(displayIndex, tolerance, displayLab);
					base.Add(key, info);
				}

				return info.IsOutOfGamutForDisplay;
			}
		}

		// not expected to be used via automatic logic; these are prepopulated for commonly used delta e tolerances
		new public void Add(DisplayGamutInfo displayGamutInfo)
		{
			// The key comes from the info's own fields. As with Dictionary.Add, an info whose key
			// is already present throws.
			var key = _displayGamutInfoKeyProvider.GenerateKey(displayGamutInfo.DisplayIndex, displayGamutInfo.DeltaETolerance, displayGamutInfo.Lab);
			base.Add(key, displayGamutInfo);
		}
	}
}
