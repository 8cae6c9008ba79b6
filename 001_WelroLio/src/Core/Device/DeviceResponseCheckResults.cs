/*
 * Possible outcomes of checking a device command response. NotSet comes first, so it is the
 * default value.
 */
namespace WelroLio.Core.Device
{
    public enum DeviceResponseCheckResults
    {
        NotSet,
        NoResponse,
        Error,
        Success
    }
}
