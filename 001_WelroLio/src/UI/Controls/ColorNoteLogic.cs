using System.Linq;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;

namespace WelroLio.UI.Controls
{
    /// <summary>
    /// Picks localized notes for a color in the order: current base culture, then English, then the
    /// first set.
    /// </summary>
    [InjectedSingleton]
    public class ColorNoteLogic : IColorNoteLogic
    {
        /// <summary>
        /// Compared to CultureName when no set matches the current culture.
        /// </summary>
        private const string DefaultNoteCultureAbbreviation = "en";

        public ColorNoteLogic(ICultureUtility cultureUtility,
                              IAppLevelModel appLevelModel)
        {
            _cultureUtility = cultureUtility;
            _appLevelModel = appLevelModel;
        }

        //Get the color's category from the appropriate note for the current culture
        public string GetDisplayCategory(WelroLio.Core.ColorObjects.Color color)
        {
            // The raw category is only used when showing categories is allowed, but a localized
            // small note replaces it even when that is not allowed.
            string category = _appLevelModel.IsShowingColorCategoryAllowed ? color.NameValues.Category : null;
            // With ShowBridgedCategory the notes come from the bridged color, which must then be
            // non-null.
            WelroLio.Core.ColorObjects.Color colorNoteSourceColor = color.NameValues.ShowBridgedCategory ? color.BridgedColor : color;
            IColorNoteSet matchingSet = GetColorNoteSet(colorNoteSourceColor);
            if (matchingSet != null && matchingSet.HasNotes)
            {
                string localizedCategory;
                if (matchingSet.Notes.TryGetValue(ColorNoteTypes.Small, out localizedCategory))
                    category = localizedCategory;
            }
            return category;
        }

        // returns the color note set with notes that match the current locale.
        // It first tries to match based on the base current culture, then the default, then the first set available
        private IColorNoteSet GetColorNoteSet(WelroLio.Core.ColorObjects.Color color)
        {
            // Returns null for no sets, so callers never index an empty list.
            if (!color.HasColorNoteSets || color.ColorNoteSets.Count == 0)
            {
                return null;
            }

            // Matches on base culture, so for example a regional variant of a language uses that
            // language's notes.
            IColorNoteSet colorNoteSet = color.ColorNoteSets.FirstOrDefault(x => _cultureUtility.AreBaseCulturesEquivalent(_cultureUtility.CurrentThreadCulture, x.Culture));
            if (colorNoteSet != null)
            {
                // found a note set that's for the current culture
                return colorNoteSet;
            }

            // didn't find a culture that's for the current culture, so look for the default culture.
            colorNoteSet = color.ColorNoteSets.FirstOrDefault(x => x.CultureName == DefaultNoteCultureAbbreviation);
            if (colorNoteSet != null)
            {
                // found a note set for the default culture
                return colorNoteSet;
            }

            // no matching notes or default culture notes found, return first available set
            return color.ColorNoteSets[0];
        }

        public string GetTinyNote(WelroLio.Core.ColorObjects.Color color)
        {
            return GetNote(color, ColorNoteTypes.Tiny);
        }

        public string GetLargeNote(WelroLio.Core.ColorObjects.Color color)
        {
            return GetNote(color, ColorNoteTypes.Large);
        }

        public string GetNote(WelroLio.Core.ColorObjects.Color color, ColorNoteTypes noteType)
        {
            // Same source choice as GetDisplayCategory, so category and notes always come from the
            // same color.
            WelroLio.Core.ColorObjects.Color colorNoteSourceColor = color.NameValues.ShowBridgedCategory ? color.BridgedColor : color;
            IColorNoteSet matchingSet = GetColorNoteSet(colorNoteSourceColor);
            if (matchingSet != null && matchingSet.HasNotes)
            {
                string localizedCategory;
                if (matchingSet.Notes.TryGetValue(noteType, out localizedCategory))
                    return localizedCategory;
            }
            return null;
        }

        /// <summary>
        /// Joins all note types of the chosen set with spaces into one searchable string; the
        /// color's own sets are used, never the bridged ones, and with no notes the previous value
        /// is left unchanged.
        /// </summary>
        public void SetSearchableColorNote(WelroLio.Core.ColorObjects.Color color)
        {
            IColorNoteSet matchingSet = GetColorNoteSet(color);
            if (matchingSet == null || !matchingSet.HasNotes)
                return;
            string[] notes = matchingSet.Notes.Select(keyValue => keyValue.Value).ToArray();
            string allNotes = string.Join(" ", notes);
            color.CurrentLanguageColorNote = allNotes;
        }

        private readonly ICultureUtility _cultureUtility;
        private readonly IAppLevelModel _appLevelModel;
    }
}
