using System;
using System.Reflection;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Interface for object that processes scanned assemblies and controls whether a specific assembly is
    /// applicable for plugin loading or not.
    /// </summary>
    public interface IPluginAssemblyProcessor
    {
        /// <summary>
        /// Determine if given assembly is to be expected for plugin of giving type.
        /// 
        /// This method is supplied because command type implementors (say) cannot also
        /// implement common plugin interface.
        /// </summary>
        bool ShouldProcessAssembly<T>(Assembly assembly);

        /// <summary>
        /// Determine if given type can be handled by this object. Typically this is done by setting
        /// requirement for type to have a [Export] attribute, or to specify that it has no particular
        /// type requirement.
        /// </summary>
        bool ShouldProcessType<T>(Type type);

        /// <summary>
        /// Generic method to create instance of given type.
        /// </summary>
        T GetInstance<T>(Type type);
    }
}
