namespace WelroLio.Core.Device
{
    /// <summary>
    /// Device measurement mode, set by commands such as setReflectanceAmbientMode, and present in the results of the getCurrentMode command
    /// </summary>
    public enum DeviceModes
    {
        /// <summary>
        /// Unknown comes first, so a default or unset value reads as Unknown rather than as a real
        /// mode.
        /// </summary>
        Unknown,
        Ambient, // aka Flash
        Emissive,
        Spot,
        DualSpot,
        Strip,
        DualStrip
    };
}
