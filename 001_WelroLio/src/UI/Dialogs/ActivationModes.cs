/*
 * Activation by device serial number or by a user-entered code; NotSet is zero.
 */
namespace WelroLio.UI.Dialogs
{
    public enum ActivationModes
    {
        NotSet = 0,
        DeviceSerialNumber,
        UserEnteredCode
    }
}
