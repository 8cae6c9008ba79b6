namespace WelroLio.Core.Config
{
    /// <summary>
    /// Interface for object that can handle one or more IPC actions for this app.
    /// <para/>
    /// Exported app protocol handlers (plugins) are populated based on known implementors
    /// located in Plugins/App.
    /// </summary>
    [AppLevelVerifiedPluginInterface(specifyingRequiresAppLevelKey: true)]
    public interface IAppProtocolHandler
    {
        /// <summary>
        /// Unique protocol name used for protocol handler access.
        /// </summary>
        string ProtocolName { get; }

        /// <summary>
        /// Name of primary pipe in IPC channel that has same name as protocol name.
        /// Pipe instances are generated for callers, but primary pipe name is used
        /// as it specifies unique IPC channel.
        /// </summary>
        string PipeName { get; }

        /// <summary>
        /// In response to second app instance start, this method should be called by callers
        /// after forwarding existing instance command line string to existing instance.
        /// </summary>
        void HandleNewInstanceStarted(LaunchActions launchAction);

        /// <summary>
        /// In response to existing app notified with forwarded command line, callers
        /// should invoke this method so this object can take appropriate action.
        /// </summary>
        void HandleExistingInstanceNotified(LaunchActions launchAction);
    }
}
