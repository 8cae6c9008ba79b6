/*
 * Decides at startup whether this instance may run alongside a configured conflicting process, and
 * restarts that process at shutdown if this instance terminated it. The optional configuration is
 * loaded once in the constructor; without it, both methods return at once.
 * AllowThisInstanceToStart records the full path of any process it kills.
 * RestartPreviouslyKilledInstances relaunches from that path, so it only has an effect after a
 * successful kill on this same instance.
 */
using System;
using System.Reflection;
using log4net;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Config
{
    [InjectedSingleton]
    public class ConflictAppResolver : IConflictAppResolver
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;
        private static readonly bool IsLogInfoEnabled = Log.IsInfoEnabled;
        private static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;

        private readonly IProcessUtility _processUtility;
        private readonly IConfictAppConfig _confictAppConfig;
        
        /// <summary>
        /// Set only when a kill succeeds; null means there is nothing to restart at shutdown.
        /// </summary>
        private string _killedProcessFullPath;

        public ConflictAppResolver(IAppPluginLoader appPluginLoader, IProcessUtility processUtility)
        {
            _processUtility = processUtility;
            // May be null when no plugin supplies a configuration, and both public methods check
            // for that first.
            _confictAppConfig = appPluginLoader.LoadSingleOptionalPluginInstance<IConfictAppConfig>();
        }

        public bool AllowThisInstanceToStart()
        {
            if (_confictAppConfig == null) // no conflict, so continue
            {
                if (IsLogDebugEnabled)
                {
                    Log.Debug(@"No confict app configuration found, so nothing to do at startup.");
                }
                return true;
            }

            string conflictingProcessName = _confictAppConfig.ConflictingProcessName;
            // If the process is not running, the configured behavior is never consulted.
            if (!_processUtility.HasProcessNamed(conflictingProcessName))
            {
                if (IsLogInfoEnabled)
                {
                    Log.InfoFormat(@"Conflicting process [{0}] was not detected, so nothing to do.", conflictingProcessName);
                }
                return true;
            }

            switch (_confictAppConfig.ConfictAppBehavior)
            {
                case ConfictAppBehaviors.MustKillConflictingProcess:
                // Both kill behaviors attempt the same termination; they differ only in what
                // happens when it fails.
                case ConfictAppBehaviors.TryToKillConflictingProcess:
                    if (IsLogInfoEnabled)
                    {
                        Log.InfoFormat(@"Terminating conflicting process [{0}] ...", conflictingProcessName);
                    }
                    _killedProcessFullPath = _processUtility.KillProcessByName(conflictingProcessName);
                    // A null path from KillProcessByName marks failure. MustKill then refuses to
                    // start, while TryToKill starts anyway; in both cases nothing is recorded for
                    // restart.
                    if (_killedProcessFullPath == null) // failed to kill process
                    {
                        if (_confictAppConfig.ConfictAppBehavior == ConfictAppBehaviors.MustKillConflictingProcess)
                        {
                            if (IsLogErrorEnabled)
                            {
                                Log.Error(@"Unable to exit conflicting process, so this instance cannot start.");
                            }
                            return false;
                        }
                        if (IsLogErrorEnabled)
                        {
                            Log.Error(@"Unable to exit conflicting process, but starting anyway.");
                        }
                        return true; 
                    }
                    if (IsLogInfoEnabled)
                    {
                        Log.InfoFormat(@"Will restart terminated process later from [{0}].", _killedProcessFullPath);
                    }
                    return true;
                // DoNotStart refuses to run whenever the process is detected, and leaves that
                // process alone.
                case ConfictAppBehaviors.DoNotStart:
                    if (IsLogInfoEnabled)
                    {
                        Log.InfoFormat(@"Conflicting process [{0}] was found, so this instance should not start.", conflictingProcessName);
                    }
                    return false;
                case ConfictAppBehaviors.NotSet: // no behavior asked for, so start as with no config
                    return true;
                default:
                    // Enum values not handled above throw instead of allowing or blocking startup.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void RestartPreviouslyKilledInstances()
        {
            if (_confictAppConfig == null || _killedProcessFullPath == null)
            {
                if (IsLogDebugEnabled)
                {
                    Log.Debug(@"No confict app configuration found or no process killed before, so nothing to do at shutdown.");
                }
                return;
            }
            if (IsLogInfoEnabled)
            {
                Log.InfoFormat(@"Restarting previously killed process [{0}] ...", _killedProcessFullPath);
            }
            // Relaunches from the path captured at kill time. The field is not cleared, so a
            // second call launches the process again.
            _processUtility.LaunchProcess(_killedProcessFullPath);
        }
    }
}
