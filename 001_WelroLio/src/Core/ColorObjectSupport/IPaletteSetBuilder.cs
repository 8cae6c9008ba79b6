/*
 * Groups a list of palettes into palette sets, given the path of a root palette directory.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjectSupport;

namespace WelroLio.Core.ColorObjectSupport
{
    public interface IPaletteSetBuilder
    {
        IList<PaletteSet> CreatePaletteSets(string rootPaletteDir, List<Palette> palettes);
    }
}
