/*
 * Declares building a string key from a bridge-to item, a ΔE tolerance and an illuminant.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Bridging
{
    public interface IBridgeColorInfoKeyProvider
    {
        string GenerateKey(INamedBridgeItem bridgeToItem, DeltaETolerance deltaETolerance, IlluminantColor illuminant);
    }
}
