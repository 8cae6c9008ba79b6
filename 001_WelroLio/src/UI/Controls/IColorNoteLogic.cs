using WelroLio.Core.ColorObjects;

namespace WelroLio.UI.Controls
{
    /// <summary>
    /// Works out the note and category text shown for a color.
    /// </summary>
    public interface IColorNoteLogic
    {
        string GetDisplayCategory(Color color);
        string GetTinyNote(Color color);
        string GetLargeNote(Color color);
        string GetNote(Color color, ColorNoteTypes noteType);
        /// <summary>
        /// Stores a note for the color so that it can be found by search.
        /// </summary>
        void SetSearchableColorNote(Color color);
    }
}
