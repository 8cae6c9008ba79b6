/*
 * A dictionary of bridge colour infos keyed by string, with an illuminant provider and a current
 * entry. Fixed bridged values can be set as the current info and removed again.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Bridging
{
    public interface IBridgeColorInfoAutoProvider : IDictionary<string, BridgeColorInfo>
    {
        StateTrackers.ISelectedIlluminantProvider IlluminantProvider { get; set; }
        BridgeColorInfo Current { get; }
        bool HasCurrent { get; }
        void SetCurrentToFixedValues(Color bridgedColor, string bridgedValueDescription, string bridgedValue, bool? isOutOfGamutForBridgedColor);
        void RemoveFixedValues();
    }
}
