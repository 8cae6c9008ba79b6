/*
 * Tests three things: that options saved by one OptionsModel are read back by a second model over
 * the same temporary app files; which activation and portal addresses come from the shipped
 * program configuration, loaded in a separate AppDomain; and the portal client's update check
 * against a local portal service. CreateOptions builds the library's internal CommonOptionsModel
 * by reflection and passes it to OptionsModel, the way the container would.
 */
using System;
using System.IO;
using System.Linq;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Synchronization;
using WelroLio.Core.Utility;
using WelroLio.Core.Web;
using Xunit;

namespace WelroLio.Tests.Licence
{
    public class OptionsAndUpdateCheckTests
    {
        internal static OptionsModel CreateOptions(TempAppFileUtility files)
        {
            var fileUtility = new FileUtility();
            var logger = new LogWrapper(new ConsoleLogImplementation());
            var delegateHelper = new DelegateHelper(logger);
            // The common (all users) store is internal to the library, as the container builds it.
            var commonType = typeof(OptionsModel).Assembly.GetType("WelroLio.Core.Config.CommonOptionsModel");
            // The constructor arguments must match this order. If the type name ever stops
            // resolving, GetType returns null and Activator.CreateInstance throws
            // ArgumentNullException.
            var common = (ICommonOptionsModel)Activator.CreateInstance(commonType, fileUtility, delegateHelper, logger, files);
            return new OptionsModel(fileUtility, delegateHelper, logger, files, common);
        }

        [Fact]
        public void OptionsSavedAreReadBackByTheNextStart()
        {
            // Both models share this one set of files, so the second model reads what the first
            // one saved. Disposing it ends the test's storage.
            using (var files = new TempAppFileUtility())
            {
                var options = CreateOptions(files);
                options.UserActivationCode = "SERIAL-7";
                options.PortalCredentials = new PortalCredentials("ann@example.org", "secret");
                options.CheckForUpdatesAtLaunch = false;
                options.SetValue(new OptionItem<string>("PortalAddress", null, false, true), "http://127.0.0.1:1/backend/api");
                options.SyncLocations.Add(new SyncLocation(files.Root, FileExtensions.AseExtension, FileImportExportTypes.AdobeAse));
                options.SyncLocations.Add(new SyncLocation(files.Root, FileExtensions.AcoExtension, FileImportExportTypes.AdobeAco));
                // Save is the only step that persists the values. A second model created before it
                // would not see them.
                options.Save();

                // A fresh model here plays the part of the next program start.
                var reread = CreateOptions(files);

                Assert.Equal("SERIAL-7", reread.UserActivationCode);
                Assert.Equal("ann@example.org", reread.PortalCredentials.Username);
                // The password is checked by passing EncodedPassword through Decode, because the
                // credentials are read back in encoded form.
                Assert.Equal("secret", reread.PortalCredentials.Decode(reread.PortalCredentials.EncodedPassword));
                Assert.False(reread.CheckForUpdatesAtLaunch);
                Assert.Equal("http://127.0.0.1:1/backend/api", reread.PortalAddress);
                // This setting is never set in this test, so the expected true is its value after
                // the reload.
                Assert.True(reread.UseStandardActivationMode);
                // Each location is flattened to "extension type directory". Sequence equality also
                // checks order, so the locations must come back in the order they were added.
                Assert.Equal(new[] { ".ase AdobeAse " + files.Root, ".aco AdobeAco " + files.Root },
                    reread.SyncLocations.Select(l => l.Extension + " " + l.FileType + " " + l.Directory));
            }
        }

        [Fact]
        public void TheProgramsSettingsPointTheRegistrationAndPortalAddressesAtTheStandInsOnThisMachine()
        {
            // ConfigurationFile makes the new domain read the shipped WelroLioUI.exe.config
            // instead of the test runner's configuration.
            var setup = new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Shipped", "WelroLioUI.exe.config")
            };
            var program = AppDomain.CreateDomain("Program settings", null, setup);
            try
            {
                // DoCallBack runs the static ReadAddresses inside the other domain. It cannot
                // return values, so they travel back through SetData and GetData.
                program.DoCallBack(ReadAddresses);

                Assert.Equal("http://127.0.0.1:8732/registrationwebservice.asmx", program.GetData("ActivationUrl"));
                Assert.Equal("http://127.0.0.1:8733/backend/api", program.GetData("PortalAddress"));
            }
            finally
            {
                // Unloading in finally removes the domain even when an assert fails.
                AppDomain.Unload(program);
            }
        }

        private static void ReadAddresses()
        {
            using (var files = new TempAppFileUtility())
            {
                var options = CreateOptions(files);
                AppDomain.CurrentDomain.SetData("ActivationUrl", options.ActivationUrl);
                AppDomain.CurrentDomain.SetData("PortalAddress", options.PortalAddress);
            }
        }

        [Fact]
        public void TheUpdateCheckAtThePortalOfTheOptionsFindsOnlyANewerVersion()
        {
            using (var files = new TempAppFileUtility())
            using (var portal = new PortalServiceStandIn.PortalServiceStandIn("ann@example.org", "secret"))
            {
                var options = CreateOptions(files);
                options.SetValue(new OptionItem<string>("PortalAddress", null, false, true), portal.Address.ToString());
                // The client type is registered in a new container. That container is installed
                // globally only while the client is created, and the previous one is restored in
                // finally so that other code keeps its own registrations.
                var container = new InjectionContainer(new StructureMapContainerImplementation());
                container.RegisterType<IPortalWSClient, PortalWSClient>(true);
                var previousContainer = InjectionContainerHolder.Container;
                InjectionContainerHolder.Container = container;
                IPortalWSClient client;
                try
                {
                    client = new PortalWSFactory(options, new UrlLogic(LogWrapper.CreateLogWrapper(), options, null)).CreatePortalWSClient();
                }
                finally
                {
                    InjectionContainerHolder.Container = previousContainer;
                }

                Assert.False(client.CheckUpdatesAvailable("WelroLio", "1.0.0.0"));
                portal.AddRelease("WelroLio", "1.1");
                Assert.True(client.CheckUpdatesAvailable("WelroLio", "1.0.0.0"));
                Assert.False(client.CheckUpdatesAvailable("WelroLio", "1.1.0.0"));
            }
        }
    }
}
