namespace WelroLio.Core.Utility
{
    /// <summary>
    /// A log that messages are written to; LogWrapper sends its messages to one.
    /// </summary>
    public interface ILogImplementation : ILogger
    {
    }
}
