using System;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Attribute to define an interface type that the class adhering this attribute must implement to load via the registry.
    /// This is meant to be used on a class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ImplementsInjectionInterfaceAttribute : Attribute
    {
        ///<summary>
        /// Constructor.
        ///</summary>
        ///<param name="typeImplemented">The interface type to forward this class to.</param>
        public ImplementsInjectionInterfaceAttribute(Type typeImplemented)
        {
            // Not checked here; the injection convention throws at scan time if this is not an
            // interface.
            TypeImplemented = typeImplemented;
        }

        ///<summary>
        ///The type of this interface that is being implemented. So an attribute that has 
        ///implementsInjectionInterface(typeOf(IMyInterface)) will create an instance of IMyInterface.
        ///</summary>
        public Type TypeImplemented { get; private set; }
    }
}
