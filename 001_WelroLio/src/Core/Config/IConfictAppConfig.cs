/*
 * Gives the name of a conflicting process and the ConfictAppBehaviors value that applies to it.
 */
using WelroLio.Core.Config;

namespace WelroLio.Core.Config
{
    [AppLevelVerifiedPluginInterface(true)]
    public interface IConfictAppConfig
    {
        string ConflictingProcessName { get;  }
        ConfictAppBehaviors ConfictAppBehavior { get;  }
    }
}
