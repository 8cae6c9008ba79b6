namespace WelroLio.Core.Config
{
    /*
     * An app can specify a behavior that isthe preferred action when an instance of a conflicting process is detected.
     */
    public enum ConfictAppBehaviors
    {
        /// <summary>
        /// NotSet is 0, so a config that does not set a behavior reads as unset.
        /// </summary>
        NotSet = 0,
        MustKillConflictingProcess,
        TryToKillConflictingProcess,
        DoNotStart,
    };
}
