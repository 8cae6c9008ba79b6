/*
 * Reads environment variables from the machine and user scopes, and can replace this process's
 * PATH with the machine PATH.
 */
namespace WelroLio.Core.Utility
{
    using System;
    using WelroLio.Core.Config;

    [InjectedSingleton]
    public class EnvironmentVarUtility : IEnvironmentVarUtility
    {
        private const string PathVariableName = "PATH";

        public void SyncProcessPathToMachinePath()
        {
            var processPath = Environment.GetEnvironmentVariable(PathVariableName, EnvironmentVariableTarget.Process);
            var machinePath = Environment.GetEnvironmentVariable(PathVariableName, EnvironmentVariableTarget.Machine);
            
            if (processPath != machinePath)
            {
                // Only the process copy changes. User-level PATH entries and anything added by
                // this process are dropped from it.
                Environment.SetEnvironmentVariable(PathVariableName, machinePath, EnvironmentVariableTarget.Process);
            }
        }

        public string GetUserOrSystemEnvironmentVar(string varName)
        {
            var value = Environment.GetEnvironmentVariable(varName, EnvironmentVariableTarget.User);
            // A user-level value wins; the machine value is read only when no user value exists.
            return value ?? Environment.GetEnvironmentVariable(varName, EnvironmentVariableTarget.Machine);
        }
    }
}
