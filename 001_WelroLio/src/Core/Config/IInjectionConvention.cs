using System;
using System.Collections.Generic;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Interface for classes that process discovered types and register them for creation and
    /// management when specific design criteria is met.
    /// </summary>
    public interface IInjectionConvention
    {
        /// <summary>
        /// Inspects a type, registers it if it fits the convention, and may add it to
        /// typesToInstantiate.
        /// </summary>
        void ProcessType(Type type, IInjectionTypeRegistry registry, IList<Type> typesToInstantiate);
    }
}
