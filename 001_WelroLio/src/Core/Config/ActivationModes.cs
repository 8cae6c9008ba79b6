/*
 * How the app gets activated: by a device serial number or by a code the user enters.
 */
namespace WelroLio.Core.Config
{
    public enum ActivationModes
    {
        NotSet = 0,
        DeviceSerialNumber = 1,
        UserEnteredCode = 2,
    }
}
