/*
 * Runs the display-value check over every colour of a palette for one display's gamut conditions.
 * The work happens inside the display-profile callback of IDisplayProfileReferenceModel. There it
 * locks the palette and checks each colour through IDisplayColorChecker. It also checks a colour's
 * bridge colour when that colour's bridge key is found in its BridgeInfos. Finally it stores the
 * conditions on the palette.
 */
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Models;

namespace WelroLio.Core.ColorUtility
{
    [InjectedSingleton]
    public class DisplayColorPaletteChecker : IDisplayColorPaletteChecker
    {
        private readonly IDisplayProfileReferenceModel _displayProfileReferenceModel;
        private readonly IDisplayColorChecker _displayColorChecker;

        public DisplayColorPaletteChecker(IDisplayProfileReferenceModel displayProfileReferenceModel, IDisplayColorChecker displayColorChecker)
        {
            _displayProfileReferenceModel = displayProfileReferenceModel;
            _displayColorChecker = displayColorChecker;
        }

        public void CheckForCurrentDisplayValues(IPalette palette, DisplayGamutConditionsSet displayGamutConditions)
        {
            _displayProfileReferenceModel.WorkWithDisplayProfile(displayGamutConditions.DisplayIndex, profileInfo =>
                                                                {
                                                                    // The palette object itself is the lock, so other
                                                                    // code that locks on the same palette waits until
                                                                    // every colour in it has been checked.
                                                                    lock (palette)
                                                                    {
                                                                        foreach (var color in palette.Colors)
                                                                        {
                                                                            _displayColorChecker.CheckForDisplayValues(color, displayGamutConditions);
                                                                            // A bridge colour is checked only when its colour
                                                                            // has a key and that key is present in BridgeInfos;
                                                                            // a key that is set but missing from the dictionary
                                                                            // leaves the bridge colour unchecked.
                                                                            if (color.HasBridgeInfoKey && color.BridgeInfos.ContainsKey(color.BridgeInfoKey))
                                                                            {
                                                                                _displayColorChecker.CheckForDisplayValues(color.BridgeColor, displayGamutConditions);
                                                                            }
                                                                        }
                                                                    }
                                                                    // Set after the lock is released and after all
                                                                    // colours were checked, recording the conditions
                                                                    // this check used.
                                                                    palette.DisplayGamutConditions = displayGamutConditions;
                                                                });
        }
    }
}
