using System.Reflection;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Injection container combining type registration, instance retrieval and assembly scanning.
    /// </summary>
    public interface IInjectionContainer : IInjectionContainerImplementation, IInjectionTypeRegistry
    {
        /// <summary>
        /// Get or set flag for whether auto instantiatation should occur on first encounter of UI types.
        /// </summary>
        bool UseTypeAutoInstantiation { get; set; }

        /// <summary>
        /// Register given assembly for types annotated with known conventions.
        /// </summary>
        /// <returns>Flag indicating if type conventions were successfully accepted.</returns>
        bool RegisterAssembly(Assembly assembly, params IInjectionConvention[] injectionConventions);

        /// <summary>
        /// Register types in assembly of caller of this method for types annotated
        /// with known conventions. This method has same responsibilities as <see cref="RegisterAssembly"/> overload
        /// accepting <see cref="Assembly"/> parameter.
        /// </summary>
        void RegisterContainingAssembly();

        /// <summary>
        /// Register types in assembly of caller of this method for types annotated
        /// with known conventions. This method has same responsibilities as <see cref="RegisterAssembly"/> overload
        /// accepting <see cref="Assembly"/> parameter.
        /// </summary>
        bool RegisterCallingAssembly(params IInjectionConvention[] injectionConventions);
    }
}
