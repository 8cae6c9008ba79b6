/*
 * Decides whether this instance may start, and restarts the instances that were killed before.
 */
using WelroLio.Core.Config;

namespace WelroLio.Core.Config
{
    public interface IConflictAppResolver
    {
        bool AllowThisInstanceToStart();
        void RestartPreviouslyKilledInstances();
    }
}
