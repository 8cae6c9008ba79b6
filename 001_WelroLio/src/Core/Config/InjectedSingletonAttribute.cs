using System;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Attribute to define whether a class of the given type is to be a singleton (exactly one class instance at any given time).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class InjectedSingletonAttribute : Attribute
    {
        ///<summary>
        /// Constructor. Defaults to isSingleton = true.
        ///</summary>
        public InjectedSingletonAttribute()
        {
            // The parameterless form makes a singleton; AutoInstantiate stays false unless set.
            IsSingleton = true;
        }

        ///<summary>
        /// Constructor.
        ///</summary>
        ///<param name="isSingleton">Whether the class is a singleton.</param>
        public InjectedSingletonAttribute(bool isSingleton)
        {
            IsSingleton = isSingleton;
        }

        /// <summary>
        /// Whether this class will be a singleton.
        /// </summary>
        public bool IsSingleton { get; private set; }

        /// <summary>
        /// Whether this class will be instantiated automatically by the injection container.
        /// Note: this is independent from whether this is singleton.
        /// </summary>
        public bool AutoInstantiate { get; set; }
    }
}
