/*
 * A string-keyed dictionary of DisplayGamutInfo that also reports, as a nullable bool, whether the
 * color is out of gamut for the display.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.StateTrackers;

namespace WelroLio.Core.ColorObjectSupport
{
    public interface IDisplayGamutInfoAutoProvider : IDictionary<string, DisplayGamutInfo>
    {
        void SetDeltaEToleranceProvider(ISelectedDeltaEToleranceProvider deltaEToleranceProvider);
        bool? IsOutOfGamutForDisplay { get; }

        void Add(DisplayGamutInfo displayGamutInfo);
    }
}
