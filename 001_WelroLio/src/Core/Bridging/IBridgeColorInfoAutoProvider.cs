using System.Collections.Generic;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Bridging
{
    public interface IBridgeColorInfoAutoProvider : IDictionary<string, BridgeColorInfo>
    {
    }
}
