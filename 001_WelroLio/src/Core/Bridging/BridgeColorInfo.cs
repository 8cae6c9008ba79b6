using System.Linq;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.StateTrackers;

namespace WelroLio.Core.Bridging
{
    /// <summary>
    /// This is a bridge color info object, which results from bridging a color.
    /// </summary>
    public class BridgeColorInfo
    {
        /// <summary>
        /// Initializes a new BridgeColorInfo with the specified parameters.
        /// </summary>
        /// <param name="bridgedColor"></param>
        /// <param name="bridgedValueDescription"></param>
        /// <param name="bridgedValue"></param>
        /// <param name="isOutOfGamutForBridgedColor"></param>
        public BridgeColorInfo(Color bridgedColor, string bridgedValueDescription, string bridgedValue, bool? isOutOfGamutForBridgedColor)
        {
            BridgedColor = bridgedColor;
            BridgedValueDescription = bridgedValueDescription;
            BridgedValue = bridgedValue;
            IsOutOfGamutForBridgedColor = isOutOfGamutForBridgedColor;
        }

        /// <summary>
        /// Gets the bridged color.
        /// </summary>
        public Color BridgedColor
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the description of the bridge value.
        /// </summary>
        public string BridgedValueDescription
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the bridged value.
        /// </summary>
        public string BridgedValue
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether the bridged color is out of gamut.
        /// </summary>
        public bool? IsOutOfGamutForBridgedColor
        {
            get;
            private set;
        }

        #region Base overrides

        public override string ToString()
        {
            // No separator is placed between description and value, so the description text is
            // expected to carry its own trailing punctuation.
            return string.Format("{0}, Recipe: {1}{2}", BridgedColor.Name, BridgedValueDescription, BridgedValue);
        }

        #endregion
    }
}
