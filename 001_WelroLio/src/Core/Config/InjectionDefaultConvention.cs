using System;
using System.Collections.Generic;
using System.Reflection;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Default convention for the dependency injection framework whereby every concrete type is registered for a corresponding interface named "I" + the coretype name.
    /// </summary>
    public class InjectionDefaultConvention : IInjectionConvention
    {
        protected const string InterfacePrefix = "I";

        /// <summary>
        /// Processes a type on scanning.
        /// </summary>
        ///<param name="type">The type to process.</param>
        ///<param name="registry">The registry to use for registering types.</param>
        ///<param name="typesToInstantiate">List to be populated with the (interface) type of every singleton that should be auto-instantiated by the registry.</param>
        public void ProcessType(Type type, IInjectionTypeRegistry registry, IList<Type> typesToInstantiate)
        {
            // Abstract classes and structs are skipped; only concrete classes and interfaces take
            // part in the convention.
            if (type.IsClass && !type.IsAbstract) // concrete classes
            {
                ProcessConcreteType(type,registry,typesToInstantiate);
            }
            else if(type.IsInterface) // interface with default injection type
            {
                ProcessInterfaceType(type,registry);
            }
        }

        private void ProcessConcreteType(Type type, IInjectionTypeRegistry registry, IList<Type> typesToInstantiate)
        {
            // A class with no matching interface is never registered, even if it carries
            // InjectedSingleton.
            IList<Type> types = GetInterfacesOfConcreteType(type);
            if(types.Count == 0)
            {
                return;
            }

            ConstructorInfo[] constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public);
            // Types with only non-public constructors are left out, since the container could not
            // build them.
            if (constructors.Length == 0) // non-public constructor
            {
                return;
            }

            // Without the attribute a type is registered as transient and not auto-instantiated;
            // the attribute's parameterless form makes it a singleton.
            bool isSingleton = false;
            bool autoInstantiate = false;
            object[] attributes = type.GetCustomAttributes(typeof(InjectedSingletonAttribute), false);
            if (attributes.Length > 0)
            {
                var attribute = ((InjectedSingletonAttribute)attributes[0]);
                isSingleton = attribute.IsSingleton;
                autoInstantiate = attribute.AutoInstantiate;
            }

            // Each interface is registered separately with the same lifetime flag; one class
            // exposed through two interfaces is thus registered twice.
            foreach (Type interfaceType in types)
            {
                RegisterType(registry, interfaceType, type, isSingleton);
                if (autoInstantiate)
                {
                    typesToInstantiate.Add(interfaceType);
                }
            }
        }

        private static void RegisterType(IInjectionTypeRegistry registry, Type interfaceType, Type type, bool isSingleton)
        {
            registry.RegisterType(interfaceType, type,isSingleton);
        }

        private static void ProcessInterfaceType(Type type, IInjectionTypeRegistry registry)
        {
            object[] attributes = type.GetCustomAttributes(typeof (InjectByDefaultUsingAttribute), false);
            if (attributes.Length == 0)
            {
                return;
            }

            Type typeToForwardTo = ((InjectByDefaultUsingAttribute) attributes[0]).TypeToForwardTo;
            // Default forwarding is always registered as non-singleton, whatever attributes the
            // target type carries.
            RegisterType(registry, type, typeToForwardTo, false);
        }

        /// <summary>
        /// Get all the interfaces a concrete type should be registered to.
        /// </summary>
        ///<param name="concreteType">The concrete type to query.</param>
        ///<returns>List of types that should be registered for the given concrete type.</returns>
        protected virtual IList<Type> GetInterfacesOfConcreteType(Type concreteType)
        {
            var types = new List<Type>();
            // Name-based match, e.g. class OptionsModel maps to IOptionsModel. GetInterface
            // searches interfaces by name, so a same-named interface from another namespace also
            // matches.
            string interfaceName = InterfacePrefix + concreteType.Name;
            Type interfaceType = concreteType.GetInterface(interfaceName);
            if (interfaceType != null)
            {
                types.Add(CheckGenericType(interfaceType));
            }

            // The attribute adds a second interface on top of the name-based one; both may end up
            // in the list, and the same interface can be added twice.
            object[] attributes = concreteType.GetCustomAttributes(typeof(ImplementsInjectionInterfaceAttribute), false);
            if(attributes.Length > 0)
            {
                interfaceType = (((ImplementsInjectionInterfaceAttribute)attributes[0]).TypeImplemented);
                if(!interfaceType.IsInterface)
                {
                    // Reported at scan time so a misconfigured class fails at startup rather than
                    // at first resolve.
                    throw new ApplicationException(string.Format("Type [{0}] is listed as implementing type [{1}], which is not an interface.",concreteType.Name,interfaceType.Name));
                }
                types.Add(CheckGenericType(interfaceType));
            }
            return types;
        }

        /// <summary>
        /// If the given type is generic, replace it with the generic type base to be more general.
        /// For example given IGen{BaseType,GenType} return IGen{,}
        /// </summary>
        ///<param name="interfaceType">The type to check.</param>
        ///<returns>Modified type.</returns>
        protected static Type CheckGenericType(Type interfaceType)
        {
            if(interfaceType.IsGenericType)
            {
                // Registering the open definition lets any closed form, e.g. IGen<A,B>, resolve
                // from one registration.
                interfaceType = interfaceType.GetGenericTypeDefinition();
            }
            return interfaceType;
        }
    }
}
