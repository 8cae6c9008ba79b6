namespace WelroLio.Core.Device
{
    public interface IDeviceProtectionExtender
    {
        bool IsLocked { get; }

        /// <summary>
        /// Send protection unlock command and return whether it succeeded
        /// </summary>
        /// <param name="isHPDreamColor">True if communicating with HP DreamColor</param>
        /// <returns>True if operation succeeded</returns>
        bool SendProtectionUnlockCommand(bool isHPDreamColor = false);
    }
}
