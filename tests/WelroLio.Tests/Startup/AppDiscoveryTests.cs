/*
 * Tests the start-up app discovery. AppDiscoverySerializer writes and reads AppDiscovery.config
 * beside the program, and AppDiscoverer turns the listed folders that exist into sync locations in
 * options stored under a temp folder. The spec file lives outside that temp folder, so each test
 * deletes it in a finally block. The serializer resolves file types through an import/export
 * option provider that sees only the plug-ins passed to CreateSerializer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
            // Both spec entries below use file types these two plug-ins provide: ASE and CxF3.
            var serializer = CreateSerializer(new Cxf3PalettePlugin(null), new AdobeAsePalettePlugin(null, null, null));
            var specPath = fileUtility.GetPathRelativeToApp("AppDiscovery.config");
            using (var files = new TempAppFileUtility())
            {
                var installedAppFolder = Directory.CreateDirectory(Path.Combine(files.Root, "Swatches")).FullName;
                // Removes any spec left by an earlier run, so only the entries written below are
                // read.
                File.Delete(specPath);
                // One folder that exists and one that was never created. Discovery should keep
                // only the first.
                serializer.WriteAppDiscoverySpecs(new List<SyncLocation>
                {
                    new SyncLocation(installedAppFolder, FileExtensions.AseExtension, FileImportExportTypes.AdobeAse),
                    new SyncLocation(Path.Combine(files.Root, "NotInstalled"), FileExtensions.CxfExtension, FileImportExportTypes.Cxf3)
                });
                // The spec file sits beside the program, outside the temp root that Dispose
                // removes, so it is deleted here instead.
                try
                {
                    var options = OptionsAndUpdateCheckTests.CreateOptions(files);
                    // Fresh options start with discovery switched on.
                    Assert.True(options.RunAppDiscoveryOnStartup);

                    new AppDiscoverer(options, fileUtility, serializer).AddDefaultSyncLocationsToOptions();

                    // Assert.Single fails if the missing NotInstalled folder was also added.
                    var syncLocation = Assert.Single(options.SyncLocations);
                    Assert.Equal(installedAppFolder, syncLocation.Directory);
                    Assert.Equal(FileImportExportTypes.AdobeAse, syncLocation.FileOption.FileType);
                    // Options read again from the same files show the flag off, so the change was
                    // saved, not just made in memory.
                    Assert.False(OptionsAndUpdateCheckTests.CreateOptions(files).RunAppDiscoveryOnStartup);
                }
                finally
                {
                    File.Delete(specPath);
                }
            }
        }

        [Fact]
        public void TheShippedSpecsNameASwatchFolderOnTheProgramsDriveForEachFileTypeThePlugInsOfferOtherPrograms()
        {
            var fileUtility = new FileUtility();
            var serializer = CreateSerializer(new AdobeAsePalettePlugin(null, null, null), new AdobeAcoPalettePlugin(null, null, null),
                new CorelColorPalettePlugin(null));
            var specPath = fileUtility.GetPathRelativeToApp("AppDiscovery.config");
            // Overwrite is true, so the shipped copy replaces any spec already at that path.
            File.Copy(fileUtility.GetPathRelativeToApp(Path.Combine("Shipped", "AppDiscovery.config")), specPath, true);
            try
            {
                var specs = serializer.ReadAppDiscoverySpecs();

                // Checks both the set and the order: one spec per plug-in, in the order ASE, ACO,
                // Corel.
                Assert.Equal(new[] { FileImportExportTypes.AdobeAse, FileImportExportTypes.AdobeAco, FileImportExportTypes.CorelColor },
                    specs.Select(spec => spec.FileOption.FileType).ToArray());
                // No entry holds a rooted path; each directory is stored relative.
                Assert.All(specs, spec => Assert.False(Path.IsPathRooted(spec.Directory)));
            }
            finally
            {
                File.Delete(specPath);
            }
        }

        /// <summary>
        /// Builds a serializer whose file types come only from the given plug-ins, loaded through
        /// FileOptionTests.LoadedPlugins.
        /// </summary>
        private static AppDiscoverySerializer CreateSerializer(params IPaletteFileImportExportPlugin[] plugins)
        {
            var fileUtility = new FileUtility();
            var optionProvider = new FileImportExportOptionProvider(new FileImporterExporter(
                new ImportExport.FileOptionTests.LoadedPlugins(plugins), fileUtility, null, null, LogWrapper.CreateLogWrapper()), new FileFilterUtility());
            return new AppDiscoverySerializer(fileUtility, optionProvider);
        }
    }
}
