using System;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Interface for object that supports type registration and instance retrieval.
    /// </summary>
    public interface IInjectionContainerImplementation : IInjectionTypeRegistry
    {
        /// <summary>
        /// Registers an existing object, so every resolve of the type returns that same instance.
        /// </summary>
        void RegisterSingletonInstance<TResolveFrom>(TResolveFrom instance);

        /// <summary>
        /// Generic method to get a single instance of the given resolve-from type.
        ///
        /// This method must perform auto-instantiation of any member instances or constructor
        /// parameter instances as designed by convention (i.e., public setter properties or MEF contract
        /// implementations) or design (i.e., internal constructor parameters are nominally service
        /// instances).
        /// </summary>
        /// <typeparam name="T">Type to resolve from (must already be registered).</typeparam>
        /// <returns>Object identified by resolve-from type parameter.</returns>
        T GetInstance<T>();
        /// <summary>
        /// Resolves with one constructor argument.
        /// </summary>
        T GetInstance<T, TParam>(TParam param1);
        /// <summary>
        /// Resolves with two constructor arguments.
        /// </summary>
        T GetInstance<T, TParam1, TParam2>(TParam1 param1, TParam2 param2);

        /// <summary>
        /// Non-generic version of the typed GetInstance<> method. This method has same
        /// responsibilities and convensions.
        /// </summary>
        object GetInstance(Type type);
        /// <summary>
        /// Non-generic resolve with one constructor argument.
        /// </summary>
        object GetInstance<TParam>(Type type, TParam param1);

        /// <summary>
        /// Try to get an instance of the given resolve-from type but do not
        /// throw exception if the type has not been registered.
        /// </summary>
        T TryGetInstance<T>();
        /// <summary>
        /// Tries to resolve with one argument, without throwing if the type is unregistered.
        /// </summary>
        T TryGetInstance<T, TParam>(TParam param1);
    }
}
