namespace WelroLio.Core.Device
{
    /// <summary>
    /// Commands permitted for a device.
    /// </summary>
    public enum DevicePermissions
    {
        /// <summary>
        /// NotSet is the first member, so it is value zero and the default for an unassigned
        /// permission field.
        /// </summary>
        NotSet,
        Activation,
        HandheldMeasurement
    }
}
