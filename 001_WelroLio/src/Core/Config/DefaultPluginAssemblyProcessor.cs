/*
 * Plugin assembly processor that keeps the base class's accept-all filters and container-based
 * instance creation.
 */
namespace WelroLio.Core.Config
{
   public class DefaultPluginAssemblyProcessor : PluginAssemblyProcessorBase, IDefaultPluginAssemblyProcessor
   {
      public DefaultPluginAssemblyProcessor(IInjectionContainer injectionContainer) : base(injectionContainer)
      {
      }
   }
}
