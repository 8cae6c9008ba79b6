/*
 * Splits an app-level key into a name and a GUID, or builds an AppLevelKey from a suite-level key
 * and an app-level key.
 */
namespace WelroLio.Core.Config
{
    public interface IAppLevelKeyParser
    {
        void Parse(string appLevelKey, out string appLevelName, out string appLevelGuid);

        AppLevelKey Parse(string appSuiteLevelKey, string appLevelKey);
    }
}
