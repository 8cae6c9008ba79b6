/*
 * Holds one culture's notes for a color, keyed by note type, with at most one note per type. The
 * CultureInfo is not serialized; only CultureName is, and after deserialization the culture is
 * looked up again from that name through ICultureUtility.
 */
namespace WelroLio.Core.ColorObjects
{
    using WelroLio.Core.Config;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    [Serializable]
    public class ColorNoteSet : IColorNoteSet
    {
        #region Private Fields

        [NonSerialized]
        private CultureInfo _culture;

        private Dictionary<ColorNoteTypes, string> _notes;

        #endregion

        #region Constructors

        public ColorNoteSet(string cultureName, CultureInfo culture)
        {
            this.CultureName = cultureName;
            this.Culture = culture;
        }

        #endregion

        #region Public Properties

        public string CultureName { get; private set; }

        public override string ToString()
        {
            return this.CultureName;
        }

        public CultureInfo Culture
        {
            get { return this._culture; }
            private set { this._culture = value; }
        }

        public IDictionary<ColorNoteTypes, string> Notes
        {
            // Built on first read, so reading Notes allocates; HasNotes checks the field directly
            // to avoid that.
            get { return (this._notes ?? (this._notes = new Dictionary<ColorNoteTypes, string>())); }
        }

        public bool HasNotes
        {
            get { return (this._notes != null) && (this._notes.Count > 0); }
        }

        #endregion

        #region Public Methods

        public bool AddNote(ColorNoteTypes noteType, string note)
        {
            // A second note of the same type is refused and the first one kept; callers learn this
            // only from the false return.
            if (this.Notes.ContainsKey(noteType))
            {
                return false;
            }

            this.Notes.Add(noteType, note);
            return true;
        }

        #endregion

        [OnDeserialized]
        private void OnDeserialized(StreamingContext sc)
        {
            // Runs once this object has been read back, when CultureName is already restored, so
            // the name can be resolved to a culture.
            var cultureUtility = InjectionContainerHolder.GetInstance<ICultureUtility>();
            this.Culture = cultureUtility.GetCulture(this.CultureName);
        }
    }
}
