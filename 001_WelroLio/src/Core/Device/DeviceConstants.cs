/*
 * Device name strings for the supported measurement device models, kept as constants in one static
 * class so that every caller shares a single spelling.
 */
namespace WelroLio.Core.Device
{
    /// <summary>
    /// Each value is a const, so it is copied into any calling assembly at compile time; changing
    /// one means rebuilding those callers.
    /// </summary>
    public static class DeviceConstants
    {
        public const string ColormunkiDeviceName = "ColorMunki";
        public const string EyeOneDisplayDeviceName = "i1 Display";
        public const string EyeOneIODeviceName = "i1 iO";
        public const string EyeOneProDeviceName = "i1 Pro";
        public const string iPro3DeviceName = "i1 Pro 3";
        public const string RM200DeviceName = "GoldenEye";
        public const string I1D3DeviceName = "i1d3";
        // ColorMunki Display with an X-Rite firmware/USB profile
        public const string ColormunkiDisplayName = "Colormunki Display ";
        // ColorMunki Display with a Datacolor firmware/USB profile
        public const string ColormunkiSmileName = "ColorMunkiDisplayLite";
    }
}
