namespace WelroLio.Core.Update
{
    /// <summary>
    /// The update check of the Xml mode (UpdateCheckModes.Xml).
    /// </summary>
    public interface IUpdateCheckXmlModel : IUpdateCheckModel
    {
    }
}
