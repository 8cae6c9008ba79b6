namespace WelroLio.Core.Utility
{
    /// <summary>
    /// A log written to the console.
    /// </summary>
    public interface IConsoleLogImplementation : ILogImplementation
    {
    }
}
