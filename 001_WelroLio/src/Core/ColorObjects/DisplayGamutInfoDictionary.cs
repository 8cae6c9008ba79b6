/*
 * Keys gamut results by DefaultKey; as with Dictionary.Add, Add throws when that key is null or
 * already present.
 */
using System.Collections.Generic;
using WelroLio.Core.Config;

namespace WelroLio.Core.ColorObjects
{
    [InjectedSingleton]
    public class DisplayGamutInfoDictionary : Dictionary<string, DisplayGamutInfo>, IDisplayGamutInfoDictionary
    {
        public void Add(DisplayGamutInfo displayGamutInfo)
        {
            Add(displayGamutInfo.DefaultKey, displayGamutInfo);
        }

    }
}
