/*
 * Base plugin filter: by default every assembly and every type is accepted, and instances are
 * created by the injection container.
 */
using System;
using System.Reflection;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Config
{
   public abstract class PluginAssemblyProcessorBase : IPluginAssemblyProcessor
   {
      protected readonly IInjectionContainer _injectionContainer;

      protected PluginAssemblyProcessorBase(IInjectionContainer injectionContainer)
      {
         _injectionContainer = injectionContainer;
      }

      public virtual bool ShouldProcessAssembly<T>(Assembly assembly)
      {
         return true;
      }

      public virtual bool ShouldProcessType<T>(Type type)
      {
         return true;
      }

      public virtual T GetInstance<T>(Type type)
      {
         // The container must also implement IInjectionContainerImplementation, or this cast
         // throws InvalidCastException.
         var instance = (T)((IInjectionContainerImplementation)_injectionContainer).GetInstance(type);
         return instance;
      }
   }
}
