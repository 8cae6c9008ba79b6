/*
 * Passes each request straight to the static InjectionContainerHolder, so classes get
 * container-built objects through an injected interface; GetInstanceWith also forwards one
 * argument.
 */
using WelroLio.Core.Bridging;
using WelroLio.Core.ColorObjects;
using StructureMap;

namespace WelroLio.Core.Config
{
    [InjectedSingleton]
    public class InjectionContainerFactory : IInjectionContainerFactory
    {
        public T GetInstance<T>()
        {
            return InjectionContainerHolder.GetInstance<T>();
        }

        public T GetInstanceWith<T, TWith>(TWith arg)
        {
            return InjectionContainerHolder.GetInstanceWith<T, TWith>(arg);
        }
    }
}
