using System.Collections.Generic;
using System.Globalization;

namespace WelroLio.Core.ColorObjects {
    /// <summary>
    /// Notes for a single culture, keyed by note size.
    /// </summary>
    public interface IColorNoteSet {

        /// <summary>
        /// Name of the culture for which the notes were created.
        /// </summary>
        string CultureName { get; }

        /// <summary>
        /// Culture for which the notes were created.
        /// </summary>
        CultureInfo Culture { get; }

        /// <summary>
        /// Collection of notes for various sizes of color filter.
        /// </summary>
        IDictionary<ColorNoteTypes, string> Notes { get; }

        bool HasNotes { get; }

        /// <summary>
        /// The result indicates whether the note was added.
        /// </summary>
        bool AddNote(ColorNoteTypes noteType, string note);
    }

    /// <summary>
    /// NotSet is the default value, so an uninitialised field can be told apart from a real size.
    /// </summary>
    public enum ColorNoteTypes {
        NotSet,
        Tiny,
        Small,
        Large,
    }
}
