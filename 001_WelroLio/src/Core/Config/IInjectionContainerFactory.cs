/*
 * Resolves instances by type, and can pass one typed argument along.
 */
using WelroLio.Core.Config;

namespace WelroLio.Core.Config
{
    public interface IInjectionContainerFactory
    {
        T GetInstance<T>();
        T GetInstanceWith<T, TWith>(TWith arg);
    }
}
