/*
 * Declares attributes that tag an assembly with its app suite key and app key, or an interface
 * with an app key. Each one just stores the strings it is given and returns them from ToString.
 */
using System;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Used as a shortcut to the common scenario of adding the app/app suite key attributes to an assembly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class AppAndSuiteLevelAttribute : Attribute
    {
        /// <summary>
        /// Leaves IsAppLevelPermanent false.
        /// </summary>
        public AppAndSuiteLevelAttribute(string appSuiteLevelKey, string appLevelKey) : this(appSuiteLevelKey, appLevelKey, false)
        {
        }

        public AppAndSuiteLevelAttribute(string appSuiteLevelKey, string appLevelKey, bool isAppLevelPermanent)
        {
            AppSuiteLevelKey = appSuiteLevelKey;
            AppLevelKey = appLevelKey;
            IsAppLevelPermanent = isAppLevelPermanent;
        }

        public string AppSuiteLevelKey { get; private set; }
        public string AppLevelKey { get; private set; }
        public bool IsAppLevelPermanent { get; private set; }

        /// <summary>
        /// Gives the suite key, then the app key, separated by a comma.
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0}, {1}", AppSuiteLevelKey, AppLevelKey);
        }
    }

    /// <summary>
    /// For assemblies that declare only a suite key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class AppSuiteLevelAttribute : Attribute
    {
        public AppSuiteLevelAttribute(string appSuiteLevelKey)
        {
            AppSuiteLevelKey = appSuiteLevelKey;
        }

        public string AppSuiteLevelKey { get; private set; }

        public override string ToString()
        {
            return AppSuiteLevelKey;
        }
    }

    /// <summary>
    /// Goes on interfaces, not assemblies.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface)]
    public class AppLevelAttribute : Attribute
    {
        public AppLevelAttribute(string appLevelKey)
        {
            AppLevelKey = appLevelKey;
        }

        public string AppLevelKey { get; private set; }

        public override string ToString()
        {
            return AppLevelKey;
        }
    }
}
