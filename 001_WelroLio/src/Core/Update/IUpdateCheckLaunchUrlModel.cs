namespace WelroLio.Core.Update
{
    /// <summary>
    /// The update check of the LaunchUrl mode (UpdateCheckModes.LaunchUrl).
    /// </summary>
    public interface IUpdateCheckLaunchUrlModel : IUpdateCheckModel
    {
    }
}
