/*
 * Loads a palette's color data under display and bridge gamut conditions, either synchronously or
 * in the background. It also checks whether colors, and by default tints, are already loaded.
 */
using WelroLio.Core.Bridging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Models;

namespace WelroLio.Core.ImportExport
{
    public interface IPaletteColorDataLoader
    {
        void LoadColors(IPalette palette, DisplayGamutConditionsSet displayGamutConditions, BridgeGamutConditionsSet bridgeGamutConditions, bool shouldLoadTintColors);
        void BeginLoadColors(IPalette palette, DisplayGamutConditionsSet displayGamutConditions, BridgeGamutConditionsSet bridgeGamutConditions, bool shouldLoadTintColors);

        bool AreColorsLoaded(IPalette palette, bool checkTintsAreLoaded = true);
        /// <summary>
        /// checkTintsAreLoaded defaults to true, so tints count toward "loaded" unless the caller
        /// opts out; shouldLoadAsync defaults to false.
        /// </summary>
        bool CheckColorsAreLoaded(IPalette palette, IModelContext modelContext, IColorSpec lightingSpec = null, bool checkTintsAreLoaded = true, bool shouldLoadAsync = false);
        void CheckColorDataIsLoaded(IPalette palette);
    }
}
