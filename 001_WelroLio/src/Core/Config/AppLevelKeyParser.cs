/*
 * Splits key strings of the form name (guid) into their name and GUID parts, and builds an
 * AppLevelKey from the suite and app pieces together with the full strings.
 */
using System;

namespace WelroLio.Core.Config
{
    [InjectedSingleton]
    public class AppLevelKeyParser : IAppLevelKeyParser
    {
        /// <summary>
        /// Parses a key of the form {name}({guid})
        /// Parses the pieces into: {name} ({guid})
        /// </summary>
        public void Parse(string appLevelKey, out string appLevelName, out string appLevelGuid)
        {
            var guidBeginningIndex = appLevelKey.IndexOf('(');
            var guidEndIndex = appLevelKey.IndexOf(')');
            // The name stops one character before '(' to drop the separating space. For "Foo
            // (123)", '(' is at index 4, so the name is "Foo" and the GUID is the 3 characters
            // from index 5, "123". If '(' or ')' is missing, Substring throws
            // ArgumentOutOfRangeException.
            appLevelName = appLevelKey.Substring(0, guidBeginningIndex - 1);
            appLevelGuid = appLevelKey.Substring(guidBeginningIndex + 1, guidEndIndex - guidBeginningIndex - 1);
        }

        public AppLevelKey Parse(string appSuiteLevelKey, string appLevelKey)
        {
            string appSuiteLevelName, appSuiteLevelGuid;
            Parse(appSuiteLevelKey, out appSuiteLevelName, out appSuiteLevelGuid);
            string appLevelName, appLevelGuid;
            Parse(appLevelKey, out appLevelName, out appLevelGuid);
            return new AppLevelKey(appSuiteLevelKey, appSuiteLevelName, appSuiteLevelGuid, appLevelKey, appLevelName, appLevelGuid);
        }
    }
}
