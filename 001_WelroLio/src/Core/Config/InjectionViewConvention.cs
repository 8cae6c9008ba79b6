using System;
using System.Collections.Generic;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Dependency injection convention that handles suffixes used by views in this framework.
    /// </summary>
    public class InjectionViewConvention : InjectionDefaultConvention
    {
        #region Properties
        private const string ViewSuffix = "View";

        private const string ControlSuffix = "Control";
        private const string DialogSuffix = "Dialog";
        private const string WindowSuffix = "Window";
        private static readonly string[] ConcreteSuffixes = { ControlSuffix, DialogSuffix, WindowSuffix };

        #endregion

        #region Methods

        /// <summary>
        /// Get all the interfaces a concrete type should be registered to.
        /// If the concrete type name is not ending in a given suffix, it is registered to a type of the type name w/o suffix + "View"
        /// </summary>
        ///<param name="concreteType">The concrete type to query.</param>
        ///<returns>List of types that should be registered for the given concrete type.</returns>
        protected override IList<Type> GetInterfacesOfConcreteType(Type concreteType)
        {
            // The base naming rule wins; suffix mapping is only tried when it found nothing.
            IList<Type> interfaceTypes = base.GetInterfacesOfConcreteType(concreteType);
            if(interfaceTypes.Count > 0)
            {
                // handled by base implementation
                return interfaceTypes;
            }

            // Suffixes are tried in array order and the first that yields an interface stops the
            // search, so at most one interface is added here.
            foreach (string suffixToCheck in ConcreteSuffixes)
            {
                if (interfaceTypes.Count > 0)
                {
                    break;
                }
                FindInterfaceWithSuffix(concreteType, interfaceTypes, suffixToCheck);
            }

            return interfaceTypes;
        }

        private static void FindInterfaceWithSuffix(Type concreteType, IList<Type> interfaceTypes, string suffixToCheck)
        {
            if (concreteType.Name.EndsWith(suffixToCheck))
            {
                // Only the last occurrence of the suffix is removed, e.g. SettingsDialog maps to
                // ISettingsView and ControlPanelControl to IControlPanelView.
                string interfaceName = InterfacePrefix + concreteType.Name.Remove(concreteType.Name.LastIndexOf(suffixToCheck)) + ViewSuffix;
                Type interfaceType = concreteType.GetInterface(interfaceName);
                if (interfaceType != null)
                {
                    interfaceTypes.Add(CheckGenericType(interfaceType));
                }
            }
        }
        #endregion

    }
}
