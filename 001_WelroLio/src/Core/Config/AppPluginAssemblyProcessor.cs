/*
 * Decides which plugin assemblies and types may load for the running application's level. The
 * constructor reads the level key once from the AppAndSuiteLevelAttribute of the entry assembly,
 * or from this code's assembly when there is no entry assembly. ShouldProcessAssembly then accepts
 * only assemblies whose AppSuiteLevelAttribute matches the suite key. ShouldProcessType applies a
 * further AppLevelAttribute match, but only for plugin interfaces marked as verified. Both filters
 * compare against the key stored at construction, and instance creation is left to the base class.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Config
{
   [InjectedSingleton]
   public class AppPluginAssemblyProcessor : PluginAssemblyProcessorBase, IAppPluginAssemblyProcessor
   {
      private readonly IFileUtility _fileUtility;
      private readonly IAppLevelKeyParser _appLevelKeyParser;
      private readonly ILogger _logger;
      /// <summary>
      /// The level this process runs at; it is set in the constructor and compared by both filter
      /// methods.
      /// </summary>
      private AppLevelKey _appLevelKey;
      public AppPluginAssemblyProcessor(IInjectionContainer injectionContainer, IFileUtility fileUtility, IAppLevelKeyParser appLevelKeyParser, ILogger logger) : base(injectionContainer)
      {
         _fileUtility = fileUtility;
         _appLevelKeyParser = appLevelKeyParser;
         _logger = logger;
         ReadAppLevelPrivate();
      }

      /// <summary>
      /// Calls to this method are kept only in builds that define DEBUG, where it re-reads the
      /// level.
      /// </summary>
      [Conditional("DEBUG")]
      public void ReadAppLevel()
      {
         ReadAppLevelPrivate();
      }

      private void ReadAppLevelPrivate()
      {
         _logger.Debug("Processing application level");
         var binaryAppLevel = GetBinaryAppLevel();
         // A permanent level from the assembly attribute always wins. Otherwise a debug level,
         // when one is returned, takes precedence, and the level from the assembly is used when
         // none is.
         if (binaryAppLevel.IsAppLevelPermanent)
         {
            _appLevelKey = binaryAppLevel;
         }
         else
         {
            var debugAppLevel = GetDebugAppLevel();
            _appLevelKey = debugAppLevel ?? binaryAppLevel;
         }
         _logger.DebugFormat("Finished application level processing, set to [{0}].", _appLevelKey);
      }

      private AppLevelKey GetBinaryAppLevel()
      {
         var entryAssembly = Assembly.GetEntryAssembly();
         var exeAppLevel = GetAppLevelFromAssembly(entryAssembly);
         var libAppLevel = GetAppLevelFromAssembly(Assembly.GetExecutingAssembly());
         // The executable's level is preferred. The library's level applies only when
         // GetEntryAssembly returned null.
         var appLevel = exeAppLevel ?? libAppLevel;
         return appLevel;
      }

      [Conditional("RELEASE")]
      private void CheckAppLevelConsistency(Assembly entryAssembly, AppLevelKey exeAppLevel, AppLevelKey libAppLevel)
      {
         if (entryAssembly != null && !exeAppLevel.Equals(libAppLevel))
         {
            _logger.ErrorFormat("Application level inconsistency detected! ([{0}] vs [{1}])", exeAppLevel, libAppLevel);
            throw new ApplicationException("Application level inconsistency detected.");
         }
      }

      /// <summary>
      /// Returns null only for a null assembly. An assembly without AppAndSuiteLevelAttribute
      /// raises ApplicationException, which stops the level from being read at all, and only the
      /// first attribute found is used.
      /// </summary>
      private AppLevelKey GetAppLevelFromAssembly(Assembly assembly)
      {
         if (assembly == null)
         {
            return null;
         }
         var attributes = assembly.GetCustomAttributes(typeof(AppAndSuiteLevelAttribute), false);
         var attributeValue = attributes.Length > 0 ? ((AppAndSuiteLevelAttribute)attributes[0]) : null;
         if (attributeValue == null)
         {
            throw new ApplicationException("Invalid application level detected");
         }
         var appLevel = _appLevelKeyParser.Parse(attributeValue.AppSuiteLevelKey, attributeValue.AppLevelKey);
         // Permanence is taken from the attribute and stored on the parsed key, for the check in
         // ReadAppLevelPrivate.
         appLevel.IsAppLevelPermanent = attributeValue.IsAppLevelPermanent;
         return appLevel;
      }

      private AppLevelKey GetDebugAppLevel()
      {
         return null;
      }

      /// <summary>
      /// Accepts an assembly only if its first AppSuiteLevelAttribute key equals the current suite
      /// key string. Parse is called here only to get a readable description for the log messages.
      /// </summary>
      public override bool ShouldProcessAssembly<T>(Assembly assembly)
      {
         var attributes = assembly.GetCustomAttributes(typeof(AppSuiteLevelAttribute), false);
         var assemblyName = assembly.GetName().Name;
         if (attributes.Length == 0)
         {
            _logger.DebugFormat("Not loading app plugins from assembly [{0}] because no app suite level is specified therein.", assemblyName);
            return false;
         }
         var appSuiteLevel = ((AppSuiteLevelAttribute)attributes[0]).AppSuiteLevelKey;
         string appSuiteLevelDescription, suiteIncarnation;
         _appLevelKeyParser.Parse(appSuiteLevel, out appSuiteLevelDescription, out suiteIncarnation);
         // This is an exact string comparison of the raw keys, not of the parsed descriptions.
         if (!appSuiteLevel.Equals(_appLevelKey.AppSuiteLevelKeyString))
         {
            _logger.DebugFormat("Not loading app plugins from assembly [{0}] because its app suite level [{1}] is not [{2}].", assemblyName, appSuiteLevelDescription, _appLevelKey.AppSuiteLevelName);
            return false;
         }
         _logger.DebugFormat("Loading app plugins from assembly [{0}] with app suite level [{1}].", assemblyName, appSuiteLevelDescription);
         return true;
      }

      /// <summary>
      /// When the requested interface T has no AppLevelVerifiedPluginInterfaceAttribute, or has it
      /// with false, the base rule applies, which accepts any type. Otherwise the type must carry
      /// an AppLevelAttribute whose raw key equals the current app level key string.
      /// </summary>
      public override bool ShouldProcessType<T>(Type type)
      {
         var interfaceAttributes = typeof(T).GetCustomAttributes(typeof(AppLevelVerifiedPluginInterfaceAttribute), false);
         if (interfaceAttributes.Length == 0 || !((AppLevelVerifiedPluginInterfaceAttribute)interfaceAttributes[0]).IsVerifiedInterface)
         {
            return base.ShouldProcessType<T>(type);
         }

         var typeAttributes = type.GetCustomAttributes(typeof(AppLevelAttribute), false);
         var instanceTypeName = type.Name;
         if (typeAttributes.Length == 0)
         {
            _logger.DebugFormat("Not loading app plugin type [{0}] because no app level is specified therein.", instanceTypeName);
            return false;
         }
         var appLevel = ((AppLevelAttribute)typeAttributes[0]).AppLevelKey;
         string appLevelDescription, incarnation;
         _appLevelKeyParser.Parse(appLevel, out appLevelDescription, out incarnation);
         if (!appLevel.Equals(_appLevelKey.AppLevelKeyString))
         {
            _logger.DebugFormat("Not loading app plugin type [{0}] because its app level [{1}] is not [{2}].", instanceTypeName, appLevelDescription, _appLevelKey.AppLevelName);
            return false;
         }
         _logger.DebugFormat("Loading app plugin type [{0}] with app level [{1}].", instanceTypeName, appLevelDescription);
         return true;
      }
   }
}
