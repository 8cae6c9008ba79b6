namespace WelroLio.Core.Config
{
    /// <summary>
    /// Interface for model that encapsulates getting hardware information
    /// that is used for app licensing and activation.
    /// </summary>
    public interface IHardwareInfoModel
    {
        /// <summary>
        /// Hardware id used for licensing and activation.
        /// </summary>
        string GetHardwareId();
    }
}
