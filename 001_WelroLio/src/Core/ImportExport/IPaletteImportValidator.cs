using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;

namespace WelroLio.Core.ImportExport
{
    // NOTE: don't inject by default, because the validator needs to be accessed from the plugins
    public interface IPaletteImportValidator
    {
        /// <summary>
        /// Not injected by default, so plugins can reach it; it validates each palette given.
        /// </summary>
        void Validate(IEnumerable<Palette> palettes);
        void Validate(Palette palette);
    }
}
