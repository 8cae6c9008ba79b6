using System;
using System.Collections.Generic;
using WelroLio.Core.Config;
using WelroLio.Core.UI;
using WelroLio.Core.Update;
using WelroLio.Core.Utility;
using WelroLio.Core.Web;
using WelroLio.UI.Core;
using Xunit;

namespace WelroLio.Tests.UI
{
    /// <summary>
    /// The services the main window's UI commands (quit, update check, help document, help and portal
    /// pages, calibration tools) ask for, registered by the program's convention (type by type: the
    /// assembly scan cannot run under Mono).
    /// </summary>
    [Collection("InjectionContainerHolder")]
    public class CommandRegistrationTests
    {
        [Fact]
        public void TheServicesOfTheUICommandsAreRegisteredUnderTheInterfacesTheirHandlerAsksFor()
        {
            var container = new InjectionContainer(new StructureMapContainerImplementation());
            var convention = new InjectionViewConvention();
            var typesToInstantiate = new List<Type>();
            foreach (var type in new[]
            {
                typeof(AppQuitViewModel), typeof(UpdateCheckModel), typeof(HelpDocShower), typeof(HelpDocLauncher),
                typeof(LocalizedDocFinder), typeof(UrlLogic), typeof(ProcessUtility)
            })
            {
                convention.ProcessType(type, container, typesToInstantiate);
            }

            Assert.True(container.IsTypeRegistered<IAppQuitViewModel>());
            Assert.True(container.IsTypeRegistered<IUpdateCheckModel>());
            Assert.True(container.IsTypeRegistered<IHelpDocShower>());
            Assert.True(container.IsTypeRegistered<IHelpDocLauncher>());
            Assert.True(container.IsTypeRegistered<ILocalizedDocFinder>());
            Assert.True(container.IsTypeRegistered<IUrlLogic>());
            Assert.True(container.IsTypeRegistered<IProcessUtility>());
        }
    }
}
