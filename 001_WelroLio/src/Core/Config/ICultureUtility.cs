using System.Collections.Generic;
using System.Globalization;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Resolves and sets cultures for the application.
    /// </summary>
    public interface ICultureUtility
    {
        /// <summary>
        /// Get culture three-letter abbreviation or first abbreviation if culture has multiple
        /// abbreviations for language.
        /// </summary>
        string CurrentCultureAbbreviation { get; }

        /// <summary>
        /// Get list of culture three-letter abbreviations for current culture for this application.
        /// </summary>
        IList<string> CurrentCultureAbbreviations { get; }

        /// <summary>
        /// Get list of culture three-letter abbreviations for supplied culture.
        /// </summary>
        IList<string> GetCultureAbbreviations(CultureInfo cultureInfo);

        /// <summary>
        /// Get CultureInfo for current thread.
        /// </summary>
        CultureInfo CurrentThreadCulture { get; }

        /// <summary>
        /// Get culture three-letter abbreviation for supplied culture. If culture has multiple
        /// abbreviations for language, abbreviation for first in list will be returned.
        /// </summary>
        string GetCultureAbbreviation(CultureInfo cultureInfo);

        /// <summary>
        /// Numeric id of the current culture.
        /// </summary>
        int GetCurrentCultureId();

        /// <summary>
        /// Get culture using three-letter language abbreviation by interpreting the abbreviation
        /// along with app-supported dialects that are configured in the custom cultures definition
        /// file. Callers can be assured this will never return null or leave Thread.CurrentCulture
        /// in a neutral language.
        /// </summary>
        CultureInfo GetCulture(string abbreviation);

        /// <summary>
        /// Applies the configured culture; configureAction is run with the culture that is chosen.
        /// </summary>
        bool SetConfiguredCulture(System.Action<CultureInfo> configureAction = null);

        /// <summary>
        /// Sets the app culture by culture name.
        /// </summary>
        void SetAppCulture(string cultureName);

        /// <summary>
        /// Sets the app culture from a CultureInfo.
        /// </summary>
        void SetAppCulture(CultureInfo cultureInfo);

        /// <summary>
        /// Flag for whether two supplied cultures have equivalent base language (i.e., dialect is ignored).
        /// </summary>
        bool AreBaseCulturesEquivalent(CultureInfo ci1, CultureInfo ci2);

        /// <summary>
        /// Flag for whether two supplied cultures have equivalent base language (i.e., dialect is ignored).
        /// </summary>
        bool AreBaseCulturesEquivalent(string ci1Name, string ci2Name);
    }
}
