using System;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Attribute to define a default type to forward the interface to when using <see cref="IInjectionContainer.GetInstance{T}()"/>
    /// This is meant to be used on the interface to serve as a default type to return if there are multiple types that can be forwarded to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface)]
    public class InjectByDefaultUsingAttribute : Attribute
    {
        ///<summary>
        /// Constructor.
        ///</summary>
        ///<param name="typeToForwardTo">The actual type to return instead of the given interface.</param>
        public InjectByDefaultUsingAttribute(Type typeToForwardTo)
        {
            // The convention registers this forwarding as non-singleton, so each resolve gives a
            // new instance.
            TypeToForwardTo = typeToForwardTo;
        }

        ///<summary>
        ///The actual type to return instead of the given interface. So an attribute that has 
        ///injectByDefaultUsing(typeOf(MyAmazingType)) will create an instance of MyAmazingType instead of the interface.
        ///</summary>
        public Type TypeToForwardTo { get; private set; }
    }
}
