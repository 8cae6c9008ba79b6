using System.Windows;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Interface for object that can wait for inter-process message and forward
    /// message to preference window show logic on main UI thread.
    /// </summary>
    public interface IAppProtocolListener
    {
        /// <summary>
        /// Forwards the startup arguments to a running instance.
        /// </summary>
        void NotifyOtherInstance(StartupEventArgs appArgs);

        /// <summary>
        /// Starts waiting for messages from other instances.
        /// </summary>
        void StartListeningForNotifications(StartupEventArgs appArgs);
    }
}
