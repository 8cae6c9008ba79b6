/*
 * Resolves the color values to export for a color under given export settings; the out parameters
 * hand back the color and name to write.
 */
using WelroLio.Core.ColorObjects;
using System.Collections.Generic;

namespace WelroLio.Core.ImportExport
{
    public interface IExportColorValueGetter
    {
        IList<ResolvedColorValue> GetColorValuesByKey(IColor color, IPaletteExportSettings exportSettings, bool isMasterStandard, out IColor colorToOutput, out string colorNameToExport);
        IColorValue GetColorValueByKey(IColor color, IPaletteExportSettings exportSettings, bool isMasterStandard, out string colorNameToExport);
    }
}
