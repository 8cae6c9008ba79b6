/*
 * Serializable data holders for the profile app definitions, each pairing an executable file name
 * and a display name with a search term matched against installed-app registry entries.
 */
using System;

namespace WelroLio.Core.Utility
{
    [Serializable]
    public class ProfileAppDefinitionConfig : IProfileAppDefinitionConfig
    {
        protected internal ProfileAppDefinitionConfig()
        {
        }

        public ProfileAppDefinition[] ProfileAppDefinitions { get; set;}
    }

    [Serializable]
    public class ProfileAppDefinition
    {
        protected internal ProfileAppDefinition()
        {
        }

        public string ExecutableName { get; set; }
        public string DisplayName { get; set; }
        public string RegKeySearchTerm { get; set; }
    }
}
