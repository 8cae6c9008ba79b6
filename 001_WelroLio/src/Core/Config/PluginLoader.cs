/*
 * Finds plugin DLLs by a file-name mask under a base path and loads each file once. An
 * IPluginAssemblyProcessor decides which assemblies and types are used and creates the instances.
 * For every matching interface type, the plugin's assembly is registered with the injection
 * container, together with any assemblies named by InjectionMetadataAssembliesAttribute, before
 * the processor resolves an instance. LoadSinglePluginInstance wraps the search to require exactly
 * one result, or optionally none. Loaded assemblies are cached by path for the lifetime of the
 * loader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Config
{
    [InjectedSingleton]
    public class PluginLoader : IPluginLoader
    {
        /// <summary>
        /// The extension is also appended to the names listed in
        /// InjectionMetadataAssembliesAttribute.
        /// </summary>
        public const string DefaultPluginSuffix = "Plugin";
        public const string DefaultPluginExtension = ".dll";

        public PluginLoader(
            IFileUtility fileUtility, 
            IInjectionContainer injectionContainer,
            ILogger logger,
            IDefaultPluginAssemblyProcessor defaultPluginAssemblyProcessor)
        {
            _fileUtility = fileUtility;
            _injectionContainer = injectionContainer;
            _logger = logger;
            _defaultDefaultPluginAssemblyProcessor = defaultPluginAssemblyProcessor;
        }

        /// <summary>
        /// Created on first use and keyed by the exact path string, so each path goes through
        /// Assembly.LoadFrom at most once.
        /// </summary>
        private Dictionary<string, Assembly> LoadedAssemblies
        {
            get { return _loadedAssemblies ?? (_loadedAssemblies = new Dictionary<string, Assembly>()); }
        }

        public string DefaultPluginBasePath
        {
            get { return _fileUtility.AppBaseDirectory; }
        }

        /// <summary>
        /// A null base path or processor falls back to the defaults. A null prefix is passed
        /// through to the mask search unchanged.
        /// </summary>
        public IList<T> LoadPluginInstances<T>(
            string pluginBasePath = null, 
            string pluginFilePrefix = null, 
            string pluginFileSuffix = DefaultPluginSuffix,
            string pluginFileExtension = DefaultPluginExtension, 
            IPluginAssemblyProcessor pluginAssemblyProcessor = null)
        {
            if (pluginBasePath == null)
            {
                pluginBasePath = DefaultPluginBasePath;
            }

            if (pluginAssemblyProcessor == null)
            {
                pluginAssemblyProcessor = _defaultDefaultPluginAssemblyProcessor;
            }

            var pluginType = typeof(T);

            var instances = new List<T>();
            var matchingAssemblies = _fileUtility.GetFullPathsOfFilesWithNameMask(
                pluginBasePath,
                pluginFilePrefix,
                pluginFileSuffix,
                new[] { pluginFileExtension });
            
            // Declared outside the loop, but LoadAssembly always assigns it from the cache or a
            // fresh load, so it holds the current file's assembly.
            Assembly assembly;
            foreach (var assemblyFilePath in matchingAssemblies)
            {
                // Attempt to load the types defined in the assembly
                try
                {
                    // Load the assembly from its file
                    if (LoadAssembly(assemblyFilePath, out assembly))
                    {
                        _logger.DebugFormat(
                            "Loaded assembly [{0}], checking whether contains a plugin of type [{1}]",
                            assemblyFilePath,
                            pluginType.Name);
                    }

                    // Assemblies loaded by an earlier call are offered to the processor again;
                    // only the debug log line is skipped.
                    if (!pluginAssemblyProcessor.ShouldProcessAssembly<T>(assembly))
                    {
                        continue;
                    }

                    LoadPluginInstancesFromAssembly<T>(pluginType, assembly, pluginAssemblyProcessor, instances, pluginBasePath);
                }
                catch (Exception cachedTypesEx)
                {
                    // A failure in one file, including a load error, is logged and the loop moves
                    // on. Instances already added from that file before the failure stay in the
                    // list.
                    _logger.ErrorFormat(
                        "Got an error loading file [{0}]:{1}{2}",
                        assemblyFilePath,
                        Environment.NewLine,
                        cachedTypesEx);
                }
            }

            _logger.InfoFormat("Found {0} instance(s) of plugin [{1}].", instances.Count, pluginType.Name);

            return instances;
        }

        /// <summary>
        /// Returns true only when the file is loaded now. A cache hit returns false with the cached
        /// assembly. Exceptions from LoadFrom propagate to the caller.
        /// </summary>
        private bool LoadAssembly(string filePath, out Assembly assembly)
        {
            if (!LoadedAssemblies.TryGetValue(filePath, out assembly))
            {
                assembly = Assembly.LoadFrom(filePath);
                LoadedAssemblies.Add(filePath, assembly);
                return true;
            }

            return false;
        }

        private void LoadPluginInstancesFromAssembly<T>(
            Type pluginType,
            Assembly assembly,
            IPluginAssemblyProcessor pluginAssemblyProcessor,
            ICollection<T> instances,
            string pluginBasePath)
        {
            var assemblyName = assembly.GetName().Name;

            Type[] typesInAssembly;
            try
            {
                typesInAssembly = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exc)
            {
                // An assembly whose types fail to load yields no plugins at all.
                LogReflectionTypeLoadException(assemblyName, exc);
                return;
            }

            // A type qualifies only if it is an interface that itself has an interface whose
            // simple name equals T's name, and the processor accepts it. GetInterface compares
            // names, not type identity, and classes are skipped here.
            foreach (var aType in typesInAssembly)
            {
                // Is this type an interface that matches the IPluginInterface?
                if (!aType.IsInterface ||
                    aType.GetInterface(pluginType.Name) == null ||
                    !pluginAssemblyProcessor.ShouldProcessType<T>(aType))
                {
                    continue;
                }

                _logger.DebugFormat(
                    "Found matching type [{0}] of type [{1}] in assembly [{2}].",
                    aType.Name,
                    pluginType.Name,
                    assemblyName);

                // Register all the types in the assembly with the injection container; this way any
                // required types in the plugin's dependency graph will also get resolved
                if (_injectionContainer.RegisterAssembly(assembly))
                {
                    LoadAdditionalMetadataAssemblies(assembly, pluginBasePath);

                    _logger.DebugFormat(
                        "Scanned assembly [{0}] for metadata, getting instance of type [{1}]",
                        assemblyName,
                        aType.Name);
                }

                // Have the Plugin Assembly Processor get the instance of the plug-in of interest
                var newPluginInstance = pluginAssemblyProcessor.GetInstance<T>(aType);
                instances.Add(newPluginInstance);

                _logger.InfoFormat(
                    "Found and loaded plugin [{0}] instance [{1}] from assembly [{2}].",
                    pluginType.Name,
                    aType.Name,
                    assemblyName);
            }
        }

        /// <summary>
        /// The whole message is built only when error logging is on. Loader exceptions are appended
        /// one after another with no separator.
        /// </summary>
        private void LogReflectionTypeLoadException(string assemblyName, ReflectionTypeLoadException exc)
        {
            if (_logger.IsErrorEnabled)
            {
                var builder = new StringBuilder();
                builder.AppendFormat(
                    "Got the following error loading types from assembly [{0}]:{1}{2}", 
                    assemblyName,
                    Environment.NewLine,
                    exc);

                builder.AppendFormat("Loader exceptions:{0}", Environment.NewLine);
                exc.LoaderExceptions.ForEach(x => builder.Append(x));

                _logger.Error(builder.ToString());
            }
        }

        /// <summary>
        /// AttributeUsage leaves AllowMultiple false, so at most one attribute exists and only
        /// attributes[0] is read. A listed name X resolves to X.dll in the plugin base path.
        /// Attributes on those dependency assemblies are not followed.
        /// </summary>
        private void LoadAdditionalMetadataAssemblies(Assembly pluginAssembly, string pluginBasePath)
        {
            var attributes = pluginAssembly.GetCustomAttributes(typeof(InjectionMetadataAssembliesAttribute), false);
            if (attributes.Length == 0)
            {
                // No attribute specified for this plugin
                return;
            }

            var metadataPluginAttr = (InjectionMetadataAssembliesAttribute)attributes[0];
            if (metadataPluginAttr.AssemblyNames == null)
            {
                // No assemblies specified
                return;
            }

            foreach (var dependencyAsmName in metadataPluginAttr.AssemblyNames)
            {
                // Load the specified assemblies as well
                var dependencyFileName = dependencyAsmName + DefaultPluginExtension;
                var dependencyFilePath = _fileUtility.CombinePath(pluginBasePath, dependencyFileName, false);
                Assembly dependencyAssembly;
                // The dependency is registered whether it was just loaded or came from the cache,
                // because RegisterAssembly ignores an assembly it has already scanned.
                if (LoadAssembly(dependencyFilePath, out dependencyAssembly))
                {
                    _logger.DebugFormat("Loaded assembly from [{0}].", dependencyFilePath);
                }
                
                // Register all the types in the dependency assembly with the injection container
                if (_injectionContainer.RegisterAssembly(dependencyAssembly))
                {
                    _logger.DebugFormat("Scanned assembly [{0}] for metadata.", dependencyAssembly.GetName().Name);
                }
            }
        }
        
        /// <summary>
        /// Uses the base directory, no prefix, the Plugin suffix and .dll.
        /// </summary>
        public T LoadSinglePluginInstance<T>(bool allowZeroPlugins = false)
        {
            // Load the plug-ins as expected
            var pluginInstances = this.LoadPluginInstances<T>(pluginFileSuffix: DefaultPluginSuffix);
            return LoadSinglePluginInstance(pluginInstances, allowZeroPlugins);
        }

        public T LoadSinglePluginInstance<T>(
            string pluginBasePath, 
            string pluginFilePrefix, 
            string pluginFileSuffix,
            string pluginFileExtension,
            IPluginAssemblyProcessor pluginAssemblyProcessor,
            bool allowZeroPlugins)
        {
            var pluginInstances =
                this.LoadPluginInstances<T>(
                    pluginBasePath,
                    pluginFilePrefix,
                    pluginFileSuffix,
                    pluginFileExtension,
                    pluginAssemblyProcessor);

            return LoadSinglePluginInstance(pluginInstances, allowZeroPlugins);
        }

        /// <summary>
        /// With zero instances this returns default(T) only when allowed and throws otherwise; more
        /// than one instance always throws. Files that failed to load were logged and skipped, so
        /// here they count as missing plugins.
        /// </summary>
        private static T LoadSinglePluginInstance<T>(IList<T> pluginInstances, bool allowZeroPlugins)
        {
            var pluginType = typeof(T);
            var pluginName = pluginType.Name;
            if (pluginInstances.Count == 0)
            {
                if (allowZeroPlugins)
                {
                    return default(T);
                }

                throw new ApplicationException(
                    string.Format("Did not find a required single instance of plugin type [{0}].", pluginName)
                );
            }

            if (pluginInstances.Count > 1)
            {
                throw new ApplicationException(
                    string.Format("Did not expect to find more than one instance of plugin type [{0}].", pluginName)
                );
            }

            return pluginInstances[0];
        }

        private readonly IFileUtility _fileUtility;
        private readonly IInjectionContainer _injectionContainer;
        private readonly ILogger _logger;
        private readonly IDefaultPluginAssemblyProcessor _defaultDefaultPluginAssemblyProcessor;
        private Dictionary<string, Assembly> _loadedAssemblies;
    }
}
