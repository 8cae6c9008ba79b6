/*
 * Loads the profile app definitions by reading an embedded XML resource from this assembly as text
 * and deserializing it with the injected serializer.
 */
using System.Reflection;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;

namespace WelroLio.Core.Utility
{
    [InjectedSingleton]
    public class ProfileAppDefinitionConfigSerializer : IProfileAppDefinitionConfigSerializer
    {
        /// <summary>
        /// This is a manifest resource name looked up in the executing assembly, not a path on
        /// disk; ReadConfiguration reads and parses it again on every call.
        /// </summary>
        private const string ProfileAppsConfigFilePath = @"WelroLio.Resources.ProfileAppDefinitions.config";

        private readonly IXmlSerializerWrapper<ProfileAppDefinitionConfig> _xmlSerializer;
        private readonly IResourceWriter _resourceWriter;

        public ProfileAppDefinitionConfigSerializer(IXmlSerializerWrapper<ProfileAppDefinitionConfig> xmlSerializer, IResourceWriter resourceWriter)
        {
            _xmlSerializer = xmlSerializer;
            _resourceWriter = resourceWriter;
        }

        public ProfileAppDefinitionConfig ReadConfiguration()
        {
            var configFromEmbedded = _resourceWriter.ReadEmbeddedResourceAsString(ProfileAppsConfigFilePath, Assembly.GetExecutingAssembly());
            return _xmlSerializer.ReadFromString(configFromEmbedded);
        }
    }
}
