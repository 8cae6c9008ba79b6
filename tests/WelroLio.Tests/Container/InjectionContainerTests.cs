/*
 * Builds a StructureMap container as the program does, with a log wrapper registered first, and
 * registers chosen types through InjectionViewConvention. The tests then check how those types
 * resolve: through their interfaces, as shared or new objects, with a constructor argument given
 * at resolve time, from plug-in assemblies, and without replacing objects the container already
 * holds. Some resolves go through InjectionContainerHolder rather than the local container, and
 * the assertions show both reach the same registrations.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelroLio.Capsure.UI;
using WelroLio.Core.Config;
using WelroLio.Core.Events;
using WelroLio.Core.Utility;
using WelroLio.UI.Device;
using Xunit;

namespace WelroLio.Tests.Container
{
    /// <summary>
    /// The container as App.OnStartup builds it, with the types registered by the program's
    /// convention one by one (the assembly scan cannot run under Mono).
    /// </summary>
    [Collection("InjectionContainerHolder")]
    public class InjectionContainerTests
    {
        /// <summary>
        /// The log wrapper is registered before the convention runs, and the convention then
        /// processes each given type in turn. The list of types to instantiate that the convention
        /// fills is not used afterwards.
        /// </summary>
        private static IInjectionContainer CreateContainer(params Type[] types)
        {
            var container = new InjectionContainer(new StructureMapContainerImplementation());
            container.RegisterSingletonInstance(LogWrapper.CreateLogWrapper());
            // Maps ILogger onto ILogWrapper, so both resolve to the one log wrapper instance
            // registered above.
            container.RegisterType<ILogger, ILogWrapper>(false);
            var convention = new InjectionViewConvention();
            var typesToInstantiate = new List<Type>();
            foreach (var type in types)
            {
                convention.ProcessType(type, container, typesToInstantiate);
            }
            return container;
        }

        [Fact]
        public void ClassIsResolvedThroughItsInterfaceAndSingletonIsShared()
        {
            var container = CreateContainer(typeof(EventAggregatorWrapper), typeof(EventAggregatorImplementation));

            // Resolved through the holder, not through the local variable; the next assertion
            // shows it is the same object the container gives.
            var eventAggregator = InjectionContainerHolder.GetInstance<IEventAggregatorWrapper>();

            Assert.IsType<EventAggregatorWrapper>(eventAggregator);
            Assert.Same(eventAggregator, container.GetInstance<IEventAggregatorWrapper>());
            // The implementation the wrapper uses is shared as well.
            Assert.Same(container.GetInstance<IEventAggregatorImplementation>(), container.GetInstance<IEventAggregatorImplementation>());
        }

        [Fact]
        public void TypeWithoutSingletonAttributeIsNewOnEachResolve()
        {
            // The open generic type is registered, so the closed IRetryCountKeeper<string>
            // resolves to RetryCountKeeper<string>.
            var container = CreateContainer(typeof(RetryCountKeeper<>), typeof(DelegateHelper));

            var first = container.GetInstance<IRetryCountKeeper<string>>();
            var second = container.GetInstance<IRetryCountKeeper<string>>();

            Assert.IsType<RetryCountKeeper<string>>(first);
            Assert.NotSame(first, second);
        }

        [Fact]
        public void ConstructorArgumentIsGivenToTheParameterItIsAssignableTo()
        {
            // A new wrapper on each resolve through its interface, as the bridge worker is.
            var container = CreateContainer(typeof(EventAggregatorImplementation));
            container.RegisterType<IEventAggregatorWrapper, EventAggregatorWrapper>(false);
            // The given implementation holds the only subscription, so a payload counted here can
            // only have gone through this object and not through one the container made.
            var givenImplementation = new EventAggregatorImplementation();
            var received = new List<CultureConfiguredEventPayload>();
            givenImplementation.Subscribe<CultureConfiguredEventPayload>(received.Add);

            // Given as the interface the constructor takes, then as the class that implements it.
            InjectionContainerHolder.GetInstanceWith<EventAggregatorWrapper, IEventAggregatorImplementation>(givenImplementation)
                .Publish(new CultureConfiguredEventPayload());
            // This time the interface is asked for and the argument is typed as the class; it
            // still lands on the constructor parameter that takes the interface.
            InjectionContainerHolder.GetInstanceWith<IEventAggregatorWrapper, EventAggregatorImplementation>(givenImplementation)
                .Publish(new CultureConfiguredEventPayload());

            // One payload for each of the two resolves.
            Assert.Equal(2, received.Count);
        }

        [Fact]
        public void PluginInterfaceIsFoundInPluginAssemblyAndResolved()
        {
            var container = CreateContainer(typeof(PluginLoader), typeof(FileUtility), typeof(DefaultPluginAssemblyProcessor));

            var configurator = container.GetInstance<IPluginLoader>().LoadSinglePluginInstance<IResourceCultureConfigurator>(true);

            // The implementation comes from FixtureCulturePlugin.dll, found by the plug-in loader
            // and not registered here.
            Assert.Equal("WelroLio.Tests.Plugin.FixtureCultureConfigurator", configurator.GetType().FullName);
            Assert.Equal("FixtureCulturePlugin.dll", Path.GetFileName(configurator.GetType().Assembly.Location));
        }

        [Fact]
        public void AppPluginClassIsResolvedThroughThePluginInterfaceItsAttributeNames()
        {
            // The app plug-in assembly's windows keep Mono from scanning it: its selector class is registered by the
            // convention alone, then got as the plug-in loader gets the plug-in interface it found in the assembly.
            var container = CreateContainer(typeof(CapsureDeviceControlSelector));

            // The processor is given the Capsure plug-in interface type and returns the object
            // typed as the general selector interface.
            var selector = new DefaultPluginAssemblyProcessor(container).GetInstance<IDeviceControlSelectorPlugin>(typeof(ICapsureDeviceControlSelectorPlugin));

            Assert.IsType<CapsureDeviceControlSelector>(selector);
        }

        [Fact]
        public void ExistingObjectIsKeptWhenTheConventionRegistersItsInterface()
        {
            // Registering InjectionContainer and LogWrapper through the convention also registers
            // their interfaces.
            var container = CreateContainer(typeof(InjectionContainer), typeof(LogWrapper));

            // The container stays registered as itself.
            Assert.Same(container, container.GetInstance<IInjectionContainer>());
            // The singleton log wrapper from CreateContainer is kept, and it is still the object
            // behind ILogger.
            Assert.Same(container.GetInstance<ILogger>(), container.GetInstance<ILogWrapper>());
        }
    }
}
