namespace WelroLio.Core.Update
{
    /// <summary>
    /// The update check of the WebService mode (UpdateCheckModes.WebService).
    /// </summary>
    public interface IUpdateCheckWebServiceModel : IUpdateCheckModel
    {
    }
}
