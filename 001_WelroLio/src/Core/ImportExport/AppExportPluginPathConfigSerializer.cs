/*
 * Holds the serializable settings that list, for each file extension, which applications and which
 * folders to check for export plugins. It reads and writes those settings as XML through an
 * injected serializer wrapper. A SerializationBinder resolves type names found in serialized data
 * against the running assembly, and refuses types outside a fixed set. The settings nest like
 * this: a default extension, an array of extension entries, and for each entry an array of app
 * name and folder list pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Reflection;
using System.Xml.Serialization;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ImportExport
{
    // used to ensure older assembly versions of our type can be deserialized without error
    public class AllowAllAssemblyVersionsDeserializationBinder : SerializationBinder
    {
        /// <summary>
        /// The comparer entries are taken from the default comparers at run time because the
        /// concrete comparer class is not public and differs by key type. A serialized Dictionary
        /// can name one of them.
        /// </summary>
        private static readonly Type[] AllowedGenericTypes =
        {
            typeof(List<>), typeof(Dictionary<,>), typeof(KeyValuePair<,>), typeof(Nullable<>),
            EqualityComparer<string>.Default.GetType().GetGenericTypeDefinition(),
            EqualityComparer<object>.Default.GetType().GetGenericTypeDefinition(),
            EqualityComparer<DayOfWeek>.Default.GetType().GetGenericTypeDefinition(),
        };

        /// <summary>
        /// Ignores the assembly named in the stream and resolves the type against the running
        /// assembly, so data written by another build of the same types still loads. A type from
        /// elsewhere is taken only if it is a plain value, an array or one of the generic collections
        /// of such types that the serialized objects hold; any other type is refused.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            // First the type name is tried in the executing assembly, whatever assembly the stream
            // names. A match is returned at once without the IsAllowed check, so a type of this
            // assembly written under another version still binds.
            string currentassembly =
                Assembly.GetExecutingAssembly().FullName;
 
            Type typeToDeserialize =
            Type.GetType(String.Format("{0}, {1}",
            typeName, currentassembly));
            if (typeToDeserialize == null)
            {
                Assembly currentAssembly = Assembly.GetExecutingAssembly();
                // The fallback uses the assembly named in the stream. A name with the current
                // assembly's simple name is mapped to the current assembly, and any other name is
                // loaded by Assembly.Load.
                typeToDeserialize = Type.GetType(String.Format("{0}, {1}", typeName, assemblyName),
                    name => name.Name == currentAssembly.GetName().Name ? currentAssembly : Assembly.Load(name), null);
                // An unknown or disallowed type throws, so deserialization stops instead of
                // silently skipping that object.
                if (typeToDeserialize == null || !IsAllowed(typeToDeserialize, currentAssembly))
                {
                    throw new SerializationException(String.Format("Type [{0}] from [{1}] is not allowed in this data.", typeName, assemblyName));
                }
            }
            return typeToDeserialize;
        }

        private static bool IsAllowed(Type type, Assembly currentAssembly)
        {
            // For example, List<Dictionary<string,int>> passes: List and Dictionary are listed
            // definitions, and string and int are allowed. List<Uri> fails because Uri matches no
            // rule.
            if (type.Assembly == currentAssembly || type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(object)
                || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid))
            {
                return true;
            }
            if (type.IsArray)
            {
                // Arrays are judged by their element type, and jagged arrays by recursion on each
                // level.
                return IsAllowed(type.GetElementType(), currentAssembly);
            }
            // A non-generic type that matched nothing above, or a generic type with an unlisted
            // definition or any disallowed argument, gives false.
            return type.IsGenericType && Array.IndexOf(AllowedGenericTypes, type.GetGenericTypeDefinition()) >= 0
                && type.GetGenericArguments().All(argument => IsAllowed(argument, currentAssembly));
        }
    }

    [Serializable]
    public class AppExportPluginPathConfig
    {
        public AppExportPluginPathConfig(string fileExtension, FileExtensionPathSet[] fileExtensionPathSets)
        {
            DefaultFileExtension = fileExtension;
            FileExtensionPathSets = fileExtensionPathSets;
        }

        /// <summary>
        /// Parameterless constructor for the serializer to use when it creates an instance before
        /// filling in the properties.
        /// </summary>
        protected AppExportPluginPathConfig()
        {
        }

        public string DefaultFileExtension { get; set; }

        public FileExtensionPathSet[] FileExtensionPathSets { get; set; }
    }

    [Serializable]
    public class FileExtensionPathSet
    {
        public FileExtensionPathSet()
        {
        }

        public string FileExtension { get; set; }

        public AppExportPluginPathSet[] PathSetsToCheck { get; set; }
    }

    [Serializable]
    public class AppExportPluginPathSet
    { 
        public AppExportPluginPathSet(string appName, string[] foldersToCheck)
        {
            AppName = appName;
            PathsToCheck = foldersToCheck;
        }

        protected AppExportPluginPathSet()
        {
        }

        public string AppName { get; set; }

        public string[] PathsToCheck { get; set; }

        /// <summary>
        /// Returns only the app name, so a path set appears by its app name when shown as text.
        /// </summary>
        public override string ToString()
        {
            return AppName;
        }
    }

    [InjectedSingleton]
    public class AppExportPluginPathConfigSerializer : IAppExportPluginPathConfigSerializer
    {
        private readonly IXmlSerializerWrapper<AppExportPluginPathConfig> _xmlSerializer;

        public AppExportPluginPathConfigSerializer(IXmlSerializerWrapper<AppExportPluginPathConfig> xmlSerializer)
        {
            _xmlSerializer = xmlSerializer;
        }

        /// <summary>
        /// Writing and reading both go straight to the injected XML serializer, so file handling
        /// and errors are decided there.
        /// </summary>
        public void WriteConfiguration(AppExportPluginPathConfig pathSet, string filePath)
        {
            _xmlSerializer.WriteToFile(filePath, pathSet);
        }

        public AppExportPluginPathConfig ReadConfiguration(string filePath)
        {
            return _xmlSerializer.ReadFromFile(filePath);
        }
    }
}
