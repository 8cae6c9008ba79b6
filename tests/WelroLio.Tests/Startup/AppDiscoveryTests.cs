using System;
using System.Collections.Generic;
using System.IO;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Serialization;
using WelroLio.Core.Synchronization;
using WelroLio.Core.Utility;
using WelroLio.PaletteFilePlugin;
using WelroLio.Tests.Licence;
using Xunit;

namespace WelroLio.Tests.Startup
{
    /// <summary>
    /// The last start-up phase: the apps listed in AppDiscovery.config beside the program whose folders
    /// exist become sync locations of the options, and discovery is switched off for the next start.
    /// </summary>
    public class AppDiscoveryTests
    {
        [Fact]
        public void InstalledAppFoldersBecomeSyncLocationsAndDiscoveryIsSwitchedOff()
        {
            var fileUtility = new FileUtility();
            var plugins = new ImportExport.FileOptionTests.LoadedPlugins(new Cxf3PalettePlugin(null), new AdobeAsePalettePlugin(null, null, null));
            var optionProvider = new FileImportExportOptionProvider(
                new FileImporterExporter(plugins, fileUtility, null, null, LogWrapper.CreateLogWrapper()), new FileFilterUtility());
            var serializer = new AppDiscoverySerializer(fileUtility, optionProvider);
            var specPath = fileUtility.GetPathRelativeToApp("AppDiscovery.config");
            using (var files = new TempAppFileUtility())
            {
                var installedAppFolder = Directory.CreateDirectory(Path.Combine(files.Root, "Swatches")).FullName;
                File.Delete(specPath);
                serializer.WriteAppDiscoverySpecs(new List<SyncLocation>
                {
                    new SyncLocation(installedAppFolder, FileExtensions.AseExtension, FileImportExportTypes.AdobeAse),
                    new SyncLocation(Path.Combine(files.Root, "NotInstalled"), FileExtensions.CxfExtension, FileImportExportTypes.Cxf3)
                });
                try
                {
                    var options = OptionsAndUpdateCheckTests.CreateOptions(files);
                    Assert.True(options.RunAppDiscoveryOnStartup);

                    new AppDiscoverer(options, fileUtility, serializer).AddDefaultSyncLocationsToOptions();

                    var syncLocation = Assert.Single(options.SyncLocations);
                    Assert.Equal(installedAppFolder, syncLocation.Directory);
                    Assert.Equal(FileImportExportTypes.AdobeAse, syncLocation.FileOption.FileType);
                    Assert.False(OptionsAndUpdateCheckTests.CreateOptions(files).RunAppDiscoveryOnStartup);
                }
                finally
                {
                    File.Delete(specPath);
                }
            }
        }
    }
}
