using System.Collections.Generic;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Utility;
using WelroLio.PaletteFilePlugin;
using Xunit;

namespace WelroLio.Tests.ImportExport
{
    /// <summary>
    /// The import and export choices offered in the file dialogs, from the format plug-ins as
    /// FileImporterExporter loads them.
    /// </summary>
    public class FileOptionTests
    {
        internal sealed class LoadedPlugins : IPluginLoader
        {
            private readonly IList<IPaletteFileImportExportPlugin> _plugins;

            public LoadedPlugins(params IPaletteFileImportExportPlugin[] plugins)
            {
                _plugins = plugins;
            }

            public string DefaultPluginBasePath
            {
                get { return "."; }
            }

            public IList<T> LoadPluginInstances<T>(string pluginBasePath = null, string pluginFilePrefix = null, string pluginFileSuffix = "Plugin",
                string pluginFileExtension = ".dll", IPluginAssemblyProcessor pluginAssemblyProcessor = null)
            {
                return (IList<T>)_plugins;
            }

            public T LoadSinglePluginInstance<T>(bool allowZeroPlugins = false)
            {
                throw new System.NotSupportedException();
            }

            public T LoadSinglePluginInstance<T>(string pluginBasePath, string pluginFilePrefix, string pluginFileSuffix, string pluginFileExtension,
                IPluginAssemblyProcessor pluginAssemblyProcessor, bool allowZeroPlugins)
            {
                throw new System.NotSupportedException();
            }
        }

        private static FileImporterExporter CreateImporterExporter()
        {
            var loader = new LoadedPlugins(
                new Cxf3PalettePlugin(null), new Cxf2PalettePlugin(null), new Cxf2CompressedPalettePlugin(null, null),
                new CorelColorPalettePlugin(null), new BinaryPalettePlugin(null),
                new AdobeAsePalettePlugin(null, null, null), new AdobeAcoPalettePlugin(null, null, null));
            return new FileImporterExporter(loader, new FileUtility(), null, null, LogWrapper.CreateLogWrapper());
        }

        private static FileImportExportOptionProvider CreateProvider()
        {
            return new FileImportExportOptionProvider(CreateImporterExporter(), new FileFilterUtility());
        }

        [Fact]
        public void TheExportFilterListsEveryFormatAndPreselectsCxf3()
        {
            var provider = CreateProvider();

            var filter = provider.ExportFileFilter;
            Assert.Equal(7 * 2, filter.Split('|').Length);
            Assert.Contains("CxF3 color exchange format (*.cxf)|*.cxf", filter);
            Assert.Contains("Adobe swatch exchange (*.ase)|*.ase", filter);
            Assert.Equal(FileImportExportTypes.Cxf3, provider.GetExportFileTypeFromFilterIndex(provider.DefaultExportFileFilterIndex));
        }

        [Fact]
        public void TheImportFilterEndsWithAllFilesWhichIsTheDefault()
        {
            var provider = CreateProvider();

            var parts = provider.ImportFileFilter.Split('|');
            Assert.Equal("*.*", parts[parts.Length - 1]);
            Assert.Equal(parts.Length / 2, provider.DefaultImportFileFilterIndex);
        }

        [Fact]
        public void AFileTypeIsFoundByItsExtensionAndAnUnknownExtensionIsUnknown()
        {
            var provider = CreateProvider();

            Assert.Equal(FileImportExportTypes.AdobeAco, provider.GetFirstFileTypeFromExtension(".ACO"));
            Assert.Equal("BinaryPalette", provider.GetByExtensionAndFileType(".bplt", FileImportExportTypes.BinaryPalette).UniqueId);
            Assert.Null(provider.GetByExtensionAndFileType(".bplt", FileImportExportTypes.Cxf3));
            Assert.Equal(FileImportExportTypes.Unknown, provider.GetFirstFileTypeFromExtension(".xyz"));
        }

        [Fact]
        public void TheDefaultSaveExtensionHasOneExportPluginWhileCxfHasTwo()
        {
            var fileImporterExporter = CreateImporterExporter();

            // Palette holds WPF images, which Mono cannot load: ImportFile leaves an imported palette without a
            // path, so PaletteSaver picks the plug-in by the default save extension, which one plug-in owns; the
            // source file's .cxf is owned by both CxF plug-ins and cannot be saved by its extension.
            Assert.Single(fileImporterExporter.ExportFileOptions, x => x.Extension == new DefaultFileExtensionProvider().DefaultSaveExtension);
            var e = Assert.Throws<System.ApplicationException>(() => fileImporterExporter.ExportPaletteFile(null, "/tmp/swatches.cxf", null));
            Assert.Contains("[.cxf]", e.Message);
        }
    }
}
