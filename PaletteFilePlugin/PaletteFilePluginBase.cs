using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;

namespace WelroLio.PaletteFilePlugin
{
    /// <summary>
    /// Shared by the format plug-ins: one file option each, and the palettes a converter read given
    /// the origin asked for.
    /// </summary>
    public abstract class PaletteFilePluginBase : BasePaletteFileImportExportPlugin
    {
        protected PaletteFilePluginBase(FileImportExportOption fileOption)
        {
            SupportedFileOptions = new List<FileImportExportOption> { fileOption };
        }

        public override IList<FileImportExportOption> SupportedFileOptions { get; protected set; }

        protected static IList<IPalette> WithOrigin(IEnumerable<Palette> palettes, PaletteOrigins paletteOrigin)
        {
            var result = new List<IPalette>();
            foreach (var palette in palettes)
            {
                palette.PaletteOrigin = paletteOrigin;
                result.Add(palette);
            }
            return result;
        }
    }
}
