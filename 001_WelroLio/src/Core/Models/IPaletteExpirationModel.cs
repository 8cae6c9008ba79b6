/*
 * Declares palette expiration handling: converting expiration strings to dates, and checking
 * expiry from either a string or a DateTime. It also covers checking all palettes with an abort
 * flag, applying status to derived palettes, and watching for a reversed system clock.
 */
using System;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Models
{
    public interface IPaletteExpirationModel
    {
        DateTime ConvertToExpirationDate(string expiration);
        string GetContextPaletteId(IPalette palette);
        bool IsDerivedPalette(IPalette palette, IPalette targetPalette);
        bool IsExpired(string expiration);
        bool IsExpired(DateTime expiration);
        void CheckAllPalettesExpiration();
        bool IsAllPalettesCheckAbortRequested { get; set; }
        bool CheckExpirationWithDerived(IPalette palette, string expiration, bool shouldSave);
        void ApplyStatusToDerivedPalettes(IPalette palette);
        void ExpirePalette(IPalette palette);
        bool IsSystemClockReversed();
        void ResetSystemClockWatchFlag();
    }
}
