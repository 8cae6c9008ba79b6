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
            return InjectionContainer.GetInstance<T>();
        }

        public T GetInstanceWith<T, TWith>(TWith arg)
        {
            return InjectionContainer.GetInstanceWith<T, TWith>(arg);
        }
    }
}
