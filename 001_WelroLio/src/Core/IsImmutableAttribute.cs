using System;


namespace WelroLio.Core
{
    /// <summary>
    /// An attribute that can be applied to classes and interfaces to define that
    /// objects of these types are immutable (unchangeable). 
    /// </summary>
    [AttributeUsage(AttributeTargets.Class|AttributeTargets.Interface)]
    public class IsImmutableAttribute : Attribute
    {
    }
}
