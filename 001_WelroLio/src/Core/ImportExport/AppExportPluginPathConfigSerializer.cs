using System;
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
        /// Ignores the assembly named in the stream and resolves the type against the running
        /// assembly, so data written by another build of the same types still loads; unknown type
        /// names resolve to null.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            string currentassembly =
                Assembly.GetExecutingAssembly().FullName;
 
            Type typeToDeserialize =
            Type.GetType(String.Format("{0}, {1}",
            typeName, currentassembly));
            return typeToDeserialize;
        }
    }

    /// <summary>
    /// Lists, per file extension, which applications and folders to check for export plugins.
    /// </summary>
    [Serializable]
    public class AppExportPluginPathConfig
    {
        public AppExportPluginPathConfig(string fileExtension, FileExtensionPathSet[] fileExtensionPathSets)
        {
            DefaultFileExtension = fileExtension;
            FileExtensionPathSets = fileExtensionPathSets;
        }

        /// <summary>
        /// The parameterless constructors are there for the XML serializer.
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

        /// <summary>
        /// Each entry names an application and the folders to look in for it.
        /// </summary>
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

        public override string ToString()
        {
            return AppName;
        }
    }

    /// <summary>
    /// Reads and writes the export plugin path configuration as XML files.
    /// </summary>
    [InjectedSingleton]
    public class AppExportPluginPathConfigSerializer : IAppExportPluginPathConfigSerializer
    {
        private readonly IXmlSerializerWrapper<AppExportPluginPathConfig> _xmlSerializer;

        public AppExportPluginPathConfigSerializer(IXmlSerializerWrapper<AppExportPluginPathConfig> xmlSerializer)
        {
            _xmlSerializer = xmlSerializer;
        }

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
