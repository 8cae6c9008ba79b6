/*
 * Holds one shared format string for item-and-detail text.
 */
namespace WelroLio.Core.Utility
{
    public static class StringConstants
    {
        /// <summary>
        /// With "Red" and "2", string.Format gives "Red (2)".
        /// </summary>
        public const string ItemAndDetailFormat = "{0} ({1})";
    }
}
