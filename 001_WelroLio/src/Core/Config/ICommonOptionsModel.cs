namespace WelroLio.Core.Config
{
    /// <summary>
    /// Options stored in the common (all users) location.
    /// </summary>
    public interface ICommonOptionsModel : IBaseOptionsModel
    {
    }
}
