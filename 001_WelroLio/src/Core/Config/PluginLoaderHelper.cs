/*
 * Static shortcut that fetches the IPluginLoader from the container on every call and returns its
 * plugin instances of T.
 */
using System.Collections.Generic;
using log4net;
using WelroLio.Core.Bridging;
using StructureMap;

namespace WelroLio.Core.Config
{
    public static class PluginLoaderHelper
    {
        public static IList<T> LoadPluginInstances<T>()
        {
            return InjectionContainerHolder.GetInstance<IPluginLoader>().LoadPluginInstances<T>();
        }
    }
}
