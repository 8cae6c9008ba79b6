/*
 * Imports and exports Adobe swatch files, ASE and ACO, through a shared base class. Import creates
 * a palette named after the file and has AdobeUtility fill in its colours. Export converts the
 * palette into a disposable ACPalette and leaves the actual file write to each subclass. Both
 * concrete plug-ins advertise only the Lab colour space.
 */
using System.Collections.Generic;
using WelroLio.Core.Adobe;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Utility;

namespace WelroLio.PaletteFilePlugin
{
    /// <summary>
    /// Adds no members. It only gives the ASE plug-in a type of its own, as the ACO interface below
    /// does for ACO.
    /// </summary>
    public interface IAdobeAsePalettePlugin : IPaletteFileImportExportPlugin
    {
    }

    public interface IAdobeAcoPalettePlugin : IPaletteFileImportExportPlugin
    {
    }

    /// <summary>
    /// Adobe swatch files through AdobeUtility and the native swatch library: colours are written
    /// as D50 Lab and read in whatever space the file holds.
    /// </summary>
    public abstract class AdobePalettePluginBase : PaletteFilePluginBase
    {
        /// <summary>
        /// This field is protected so that subclasses can reach the Adobe utility.
        /// </summary>
        protected readonly IAdobeUtility _adobeUtility;
        private readonly IPaletteFactory _paletteFactory;
        private readonly IFileUtility _fileUtility;

        protected AdobePalettePluginBase(FileImportExportOption fileOption, IAdobeUtility adobeUtility, IPaletteFactory paletteFactory, IFileUtility fileUtility)
            : base(fileOption)
        {
            _adobeUtility = adobeUtility;
            _paletteFactory = paletteFactory;
            _fileUtility = fileUtility;
        }

        public override IList<IPalette> ImportPaletteFile(string filePath, PaletteOrigins defaultPaletteOrigin, PaletteTypes defaultPaletteType,
            ColorLoadMode colorLoadMode = ColorLoadMode.SolidsAndTints)
        {
            // The factory's result is cast to the concrete Palette, so a factory returning another
            // IPalette type makes the import throw.
            var palette = (Palette)_paletteFactory.Create(_fileUtility.GetFileNameWithoutExtension(filePath), defaultPaletteOrigin, defaultPaletteType);
            // The colours are filled into the palette that was just created, and the palette keeps
            // the requested default type.
            _adobeUtility.SetColorsFromAdobeFile(filePath, palette);
            // Each import yields a one-palette list with the default origin applied through
            // WithOrigin.
            return WithOrigin(new[] { palette }, defaultPaletteOrigin);
        }

        public override bool ExportPaletteFile(IPalette palette, string filePath, IPaletteExportSettings exportSettings)
        {
            // The using block disposes the converted palette after the write, whether Write
            // returns or throws.
            using (var acPalette = _adobeUtility.ConvertPalette((Palette)palette, exportSettings))
            {
                return Write(acPalette, filePath);
            }
        }

        /// <summary>
        /// Subclasses only choose the file format. The conversion and the disposal stay in
        /// ExportPaletteFile.
        /// </summary>
        protected abstract bool Write(ACPalette acPalette, string filePath);
    }

    [InjectedSingleton]
    public class AdobeAsePalettePlugin : AdobePalettePluginBase, IAdobeAsePalettePlugin
    {
        public const string UniqueId = "AdobeAse";

        public AdobeAsePalettePlugin(IAdobeUtility adobeUtility, IPaletteFactory paletteFactory, IFileUtility fileUtility)
            : base(new FileImportExportOption(UniqueId, FileImportExportTypes.AdobeAse, FileExtensions.AseExtension, "Adobe ASE",
                "Adobe swatch exchange", true, true, false, ColorSpaces.Lab), adobeUtility, paletteFactory, fileUtility)
        {
        }

        /// <summary>
        /// The ASE and ACO plug-ins differ only in this write call, their unique id, their
        /// extension and their display texts.
        /// </summary>
        protected override bool Write(ACPalette acPalette, string filePath)
        {
            return acPalette.WriteAseToFile(filePath);
        }
    }

    [InjectedSingleton]
    public class AdobeAcoPalettePlugin : AdobePalettePluginBase, IAdobeAcoPalettePlugin
    {
        public const string UniqueId = "AdobeAco";

        public AdobeAcoPalettePlugin(IAdobeUtility adobeUtility, IPaletteFactory paletteFactory, IFileUtility fileUtility)
            : base(new FileImportExportOption(UniqueId, FileImportExportTypes.AdobeAco, FileExtensions.AcoExtension, "Adobe ACO",
                "Adobe color swatches", true, true, false, ColorSpaces.Lab), adobeUtility, paletteFactory, fileUtility)
        {
        }

        protected override bool Write(ACPalette acPalette, string filePath)
        {
            return acPalette.WriteAcoToFile(filePath);
        }
    }
}
