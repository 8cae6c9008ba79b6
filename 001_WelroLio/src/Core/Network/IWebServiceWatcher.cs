namespace WelroLio.Core.Network
{
    /// <summary>
    /// Watches the options that govern web service calls.
    /// </summary>
    public interface IWebServiceWatcher
    {
    }
}
