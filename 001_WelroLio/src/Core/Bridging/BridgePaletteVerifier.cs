/*
 * Checks that each colour in a CXF palette has a counterpart in a bridge palette, reading the
 * first palette from each file. A colour counts as matched when the bridge palette has a colour
 * whose name starts with the colour's name minus its last word. All unmatched colours are gathered
 * and reported together in one BridgeColorsMissingException.
 */
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Serialization;

namespace WelroLio.Core.Bridging
{
    [InjectedSingleton]
    public class BridgePaletteVerifier : IBridgePaletteVerifier
    {
        private readonly ICxf2PaletteConverter _cxfPaletteConverter;
        private readonly IPaletteColorSearcher _paletteColorSearcher;

        public BridgePaletteVerifier(ICxf2PaletteConverter cxfPaletteConverter, IPaletteColorSearcher paletteColorSearcher)
        {
            _cxfPaletteConverter = cxfPaletteConverter;
            _paletteColorSearcher = paletteColorSearcher;
        }

        public void MatchPaletteWithBridge(string cxfFilePath, string bridgeFilePath)
        {
            var palette = _cxfPaletteConverter.ReadFromFile(cxfFilePath, PaletteTypes.System).First();
            var bridgePalette = _cxfPaletteConverter.ReadFromFile(bridgeFilePath, PaletteTypes.DefaultBridge).First();
            var mismatches = new List<Color>();

            foreach (var color in palette.Colors)
            {
                // A colour name without a space makes the searcher return null, so such a colour
                // is always recorded as a mismatch.
                if (_paletteColorSearcher.FindNameStartingWithIgnoreLastWord(bridgePalette, color.Name) == null)
                    mismatches.Add((Color)color);
            }

            if (mismatches.Count > 0)
                throw new BridgeColorsMissingException(palette.Name, bridgePalette.Name, mismatches);
        }
    }
}
