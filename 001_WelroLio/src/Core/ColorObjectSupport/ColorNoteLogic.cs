using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Models;
using WelroLio.Properties;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ColorObjectSupport
{
    /// <summary>
    /// Provides logic between colors and color notes
    /// </summary>
    public class ColorNoteLogic : IColorNoteLogic
    {
        /// <summary>
        /// This always returns null.
        /// </summary>
        public string GetDisplayCategory(IColor color)
        {
            return null;
        }

        public string GetTinyNote(IColor color)
        {
            var note = GetNote(color, ColorNoteTypes.Tiny);
            return note;
        }

        public string GetLargeNote(IColor color)
        {
            var note = GetNote(color, ColorNoteTypes.Large);
            return note;
        }

        #region Color Availability Icons
        /// <summary>
        /// Gets the note as a string for a color.
        /// </summary>
        /// <param name="color">The color to evaluate.</param>
        /// <param name="noteType">The type of note to get.</param>
        /// <returns>The note as a string.</returns>
        public string GetNote(IColor color, ColorNoteTypes noteType)
        {
            // No note is produced for any note type.
            return null;
        }

        #endregion

        public void SetSearchableColorNote(IColor color)
        {
        }
    }
}
