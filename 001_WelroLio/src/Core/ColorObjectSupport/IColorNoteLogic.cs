#region Using statements

using WelroLio.Core.ColorObjects;

#endregion

namespace WelroLio.Core.ColorObjectSupport
{
    #region Interface

    /// <summary>
    /// Derives note values for an <see cref="IColor"/> on the fly. Notes serve informational purposes as well as search
    /// property values for colors.
    /// </summary>
    public interface IColorNoteLogic
    {
        string GetDisplayCategory(IColor color);
        string GetTinyNote(IColor color);
        string GetLargeNote(IColor color);
        /// <summary>
        /// This returns one note chosen by note type. SetSearchableColorNote returns nothing and
        /// writes onto the color.
        /// </summary>
        string GetNote(IColor color, ColorNoteTypes noteType);
        void SetSearchableColorNote(IColor color);
    }

    #endregion
}
