namespace WelroLio.Core.Utility
{
    /// <summary>
    /// Converts between dates and seconds since 1 January 2001 (UTC).
    /// </summary>
    public interface IDateConverter2001 : IDateConverterFromYearBase
    {
    }
}
