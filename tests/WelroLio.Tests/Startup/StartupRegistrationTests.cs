/*
 * Feeds each service type of the start path, one at a time, to InjectionViewConvention.ProcessType
 * on a fresh container. It then checks that every interface App.OnStartup asks for is registered.
 * The Collection attribute keeps this class from running in parallel with other classes in the
 * "InjectionContainerHolder" collection.
 */
using System;
using System.Collections.Generic;
using WelroLio.Core.Activation;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Utility;
using Xunit;

namespace WelroLio.Tests.Startup
{
    /// <summary>
    /// The services App.OnStartup asks the container for, registered by the program's convention under
    /// the interfaces App names (type by type: the assembly scan cannot run under Mono).
    /// </summary>
    [Collection("InjectionContainerHolder")]
    public class StartupRegistrationTests
    {
        [Fact]
        public void EveryServiceOfTheStartPathIsRegisteredUnderTheInterfaceAppAsksFor()
        {
            // A fresh container, never installed into InjectionContainerHolder, so only the
            // convention's registrations are in it.
            var container = new InjectionContainer(new StructureMapContainerImplementation());
            var convention = new InjectionViewConvention();
            // Handed to the convention, but the test does not look at what ends up in it.
            var typesToInstantiate = new List<Type>();
            // The plug-in model interfaces are passed as well as StartupShutdownPluginModel. The
            // assertions only require that each interface ends up registered.
            foreach (var type in new[]
            {
                typeof(StartupLoadModel), typeof(ShutdownLoadModel), typeof(IStartupPluginModel), typeof(IShutdownPluginModel),
                typeof(StartupShutdownPluginModel), typeof(ActivationLogic), typeof(ProcessUtility),
                typeof(ConflictAppResolver), typeof(IlluminantFolderWatcher), typeof(IlluminantFileHandler), typeof(AppDiscoverer)
            })
            {
                convention.ProcessType(type, container, typesToInstantiate);
            }

            Assert.True(container.IsTypeRegistered<IStartupLoadModel>());
            Assert.True(container.IsTypeRegistered<IShutdownLoadModel>());
            Assert.True(container.IsTypeRegistered<IStartupPluginModel>());
            Assert.True(container.IsTypeRegistered<IShutdownPluginModel>());
            // ActivationLogic, the licence gate, must be reachable as IActivationLogic.
            Assert.True(container.IsTypeRegistered<IActivationLogic>());
            Assert.True(container.IsTypeRegistered<IProcessUtility>());
            Assert.True(container.IsTypeRegistered<IConflictAppResolver>());
            Assert.True(container.IsTypeRegistered<IIlluminantFolderWatcher>());
            Assert.True(container.IsTypeRegistered<IIlluminantFileHandler>());
            // AppDiscoverer, which runs the last start-up phase, is checked under IAppDiscoverer.
            Assert.True(container.IsTypeRegistered<IAppDiscoverer>());
        }
    }
}
