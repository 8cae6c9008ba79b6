/*
 * Holds composite format strings that join two values into a note.
 */
#region Using statements


#endregion

namespace WelroLio.Core
{
    /// <summary>
    /// Contains standard, general formats for strings.
    /// </summary>
    public static class StringConstants
    {
        #region Constants
        
        /// <summary>
        /// For example, the values Red and Lab format as "Red (Lab)".
        /// </summary>
        public const string ValueAndParensNoteFormat = "{0} ({1})";
        public const string ValueAndDashNoteFormat = "{0} - {1}";
        public const string KeyValueStringFormat = "{0}: {1}";

        #endregion
    }
}
