using System;
using WelroLio.Core.Config;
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
            var common = (ICommonOptionsModel)Activator.CreateInstance(commonType, fileUtility, delegateHelper, logger, files);
            return new OptionsModel(fileUtility, delegateHelper, logger, files, common);
        }

        [Fact]
        public void OptionsSavedAreReadBackByTheNextStart()
        {
            using (var files = new TempAppFileUtility())
            {
                var options = CreateOptions(files);
                options.UserActivationCode = "SERIAL-7";
                options.PortalCredentials = new PortalCredentials("ann@example.org", "secret");
                options.CheckForUpdatesAtLaunch = false;
                options.SetValue(new OptionItem<string>("PortalAddress", null, false, true), "http://127.0.0.1:1/backend/api");
                options.Save();

                var reread = CreateOptions(files);

                Assert.Equal("SERIAL-7", reread.UserActivationCode);
                Assert.Equal("ann@example.org", reread.PortalCredentials.Username);
                Assert.Equal("secret", reread.PortalCredentials.Decode(reread.PortalCredentials.EncodedPassword));
                Assert.False(reread.CheckForUpdatesAtLaunch);
                Assert.Equal("http://127.0.0.1:1/backend/api", reread.PortalAddress);
                Assert.True(reread.UseStandardActivationMode);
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
                var container = new InjectionContainer(new StructureMapContainerImplementation());
                container.RegisterType<IPortalWSClient, PortalWSClient>(true);
                var previousContainer = InjectionContainerHolder.Container;
                InjectionContainerHolder.Container = container;
                IPortalWSClient client;
                try
                {
                    client = new PortalWSFactory(options).CreatePortalWSClient();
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
