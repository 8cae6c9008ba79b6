namespace WelroLio.Core.Device
{
    /// <summary>
    /// Event payload passed when a display on a device is requested.
    /// </summary>
    [IsImmutable]
    public class DeviceDisplayRequestedEventPayload
    {
        public DeviceDisplayRequestedEventPayload(IDevice device)
        {
            // May be any device; the payload does not copy it.
            Device = device;
        }

        /// <summary>
        /// The device
        /// </summary>
        public IDevice Device { get; private set; }
    }
}
