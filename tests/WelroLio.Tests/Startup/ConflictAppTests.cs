/*
 * Tests that ConflictAppResolver lets the app start or refuses, depending on the behavior in a
 * conflict config served by a fake plug-in loader. The config names the test's own process, so a
 * "conflicting" process is always running.
 */
using System.Diagnostics;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using Xunit;

namespace WelroLio.Tests.Startup
{
    /// <summary>
    /// App.OnStartup asks the conflict app resolver whether to start, with a conflict config from an app plug-in.
    /// </summary>
    public class ConflictAppTests
    {
        private class ConflictConfig : IConfictAppConfig
        {
            public string ConflictingProcessName { get { return Process.GetCurrentProcess().ProcessName; } }
            public ConfictAppBehaviors ConfictAppBehavior { get; set; }
        }

        private class ConfigPluginLoader : IAppPluginLoader
        {
            public ConflictConfig Config = new ConflictConfig();
            /// <summary>
            /// Every overload returns the same Config whatever T is. The cast through object only
            /// succeeds when T is a type that Config implements.
            /// </summary>
            public T LoadSinglePluginInstance<T>(bool allowZeroPlugins) { return (T)(object)Config; }
            public T LoadSinglePluginInstance<T>() { return LoadSinglePluginInstance<T>(false); }
            public T LoadSingleOptionalPluginInstance<T>() { return LoadSinglePluginInstance<T>(true); }
        }

        [Fact]
        public void ARunningConflictingAppStopsTheStartOnlyWhenTheConfigSaysSo()
        {
            var loader = new ConfigPluginLoader();
            var resolver = new ConflictAppResolver(loader, new ProcessUtility(LogWrapper.CreateLogWrapper()));

            // The same resolver is asked again after the behavior changes, so it must read the
            // config on each call.
            loader.Config.ConfictAppBehavior = ConfictAppBehaviors.DoNotStart;
            Assert.False(resolver.AllowThisInstanceToStart());

            loader.Config.ConfictAppBehavior = ConfictAppBehaviors.NotSet;
            Assert.True(resolver.AllowThisInstanceToStart());
        }
    }
}
