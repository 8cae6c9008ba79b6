using System;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Registry of type mappings for the container.
    /// </summary>
    public interface IInjectionTypeRegistry
    {
        /// <summary>
        /// Flag indicating if given type (and optionally, name) has registration in IOC Container.
        /// </summary>
        bool IsTypeRegistered<T>();

        /// <summary>
        /// Non-generic version of the IsTypeRegistered<> method. This method has same responsibilities and
        /// convensions.
        /// </summary>
        bool IsTypeRegistered(Type type);

        /// <summary>
        /// Map a registeredObject type to a type that will be resolved during instance
        /// generation.
        /// 
        /// Behavior depends on the <paramref name="registerAsSingleton"/> parameter:
        ///     If true, then GetInstance returns the same object universally or the same object
        ///     per given (type, name) pair. There also exists the RegisterSingletonInstance method.
        ///
        ///     If false, then each call to GetInstance will return a unique object.
        /// </summary>
        bool RegisterType<TResolveFrom, TResolveTo>(bool registerAsSingleton) where TResolveTo : TResolveFrom;

        /// <summary>
        /// Non-generic version of the typed RegisterMappedType<> method. This method has same responsibilities and
        /// convensions.
        /// </summary>
        bool RegisterType(Type typeToResolveFrom, Type typeToResolveTo, bool registerAsSingleton);
    }
}
