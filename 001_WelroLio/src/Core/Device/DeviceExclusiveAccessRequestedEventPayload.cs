namespace WelroLio.Core.Device
{
    /// <summary>
    /// Event payload that is sent to fire and forget subscribers when an app plugin needs to get exclusive control over the device.
    /// </summary>
    [IsImmutable]
    public class DeviceExclusiveAccessRequestedEventPayload
    {
        public DeviceExclusiveAccessRequestedEventPayload(bool isAccessRequested)
        {
            // False releases exclusive access that an earlier true requested.
            IsAccessRequested = isAccessRequested;
        }

        /// <summary>
        /// True if the device must be exclusively avaiable to the plugin, otherwise false.
        /// </summary>
        public bool IsAccessRequested { get; private set; }
    }
}
