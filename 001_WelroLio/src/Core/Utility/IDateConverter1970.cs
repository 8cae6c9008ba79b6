namespace WelroLio.Core.Utility
{
    /// <summary>
    /// Converts between dates and seconds since 1 January 1970 (UTC).
    /// </summary>
    public interface IDateConverter1970 : IDateConverterFromYearBase
    {
    }
}
