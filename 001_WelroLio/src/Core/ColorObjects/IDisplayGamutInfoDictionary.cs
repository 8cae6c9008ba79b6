/*
 * A dictionary of display gamut info keyed by string, with an extra Add that takes only the value.
 */
using System.Collections.Generic;

namespace WelroLio.Core.ColorObjects
{
    public interface IDisplayGamutInfoDictionary : IDictionary<string, DisplayGamutInfo>
    {
        void Add(DisplayGamutInfo displayGamutInfo);
    }
}
