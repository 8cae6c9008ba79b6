using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;
using WelroLio.Properties;

namespace WelroLio.Core.Bridging
{
    /// <summary>
    /// This is a class that has utility methods for setting and unsetting fixed bridge color info for colors in a bridge-to item.
    /// </summary>
    [InjectedSingleton]
    public class BridgeColorInfoUtility : IBridgeColorInfoUtility
    {
        /// <summary>
        /// Creates bridge color info from a bridge to color.
        /// </summary>
        /// <param name="closestColor"></param>
        /// <returns></returns>
        public BridgeColorInfo CreateClosestColorBridgeInfo(Color closestColor)
        {
            string colorName;
            if (closestColor.HasColorConditions)
            {
                // The conditions name is appended so that colours of the same name from different
                // palettes can be told apart, for example "Red (Palette A)".
                colorName = string.Format("{0} ({1})",
                    closestColor.Name, closestColor.ColorConditions.Name);
            }
            else
            {
                colorName = closestColor.Name;
            }
            var bridgeColorInfo = new BridgeColorInfo(
                closestColor,
                Resources.BridgeUtility_Bridge_To_,
                colorName,
                null
                );
            return bridgeColorInfo;
        }

        /// <summary>
        /// Sets fixed bridge color info for the specified color to the specified bridge to color.
        /// </summary>
        /// <param name="color"></param>
        /// <param name="bridgeToColor"></param>
        public void SetFixedBridgeColor(Color color, Color bridgeToColor)
        {
            var info = CreateClosestColorBridgeInfo(bridgeToColor);
            SetFixedBridgeColorInfo(color, info);
        }

        /// <summary>
        /// Sets fixed bridge color info for the specified color to the specified bridge color info.
        /// </summary>
        /// <param name="color"></param>
        /// <param name="info"></param>
        public void SetFixedBridgeColorInfo(Color color, BridgeColorInfo info)
        {
            color.SetFixedBridgedColorValues(
                info.BridgedColor, info.BridgedValueDescription, info.BridgedValue, info.IsOutOfGamutForBridgedColor);
        }

        /// <summary>
        /// Removes all fixed bridging under the specified palette.
        /// </summary>
        /// <param name="palette"></param>
        public void RemoveAllFixedColorInfos(Palette palette)
        {
            foreach (var color in palette.Colors)
            {
                // Only the fixed entries are removed; computed cached entries stay in place.
                color.AutoBridgeColorValues.RemoveFixedValues();
            }
        }
    }
}
