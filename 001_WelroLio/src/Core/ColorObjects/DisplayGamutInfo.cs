/*
 * Records whether a color falls outside a display's gamut. The color is identified either by a
 * string key or by a display index, tolerance and Lab value.
 */
namespace WelroLio.Core.ColorObjects
{
    [IsImmutable]
    public class DisplayGamutInfo
    {

        /// <summary>
        /// Leaves DisplayIndex at 0 and DeltaETolerance and Lab null; only this form has the key
        /// that DisplayGamutInfoDictionary.Add uses.
        /// </summary>
        public DisplayGamutInfo(string defaultKey, bool isOutOfGamutForDisplay)
        {
            DefaultKey = defaultKey;
            IsOutOfGamutForDisplay = isOutOfGamutForDisplay;
        }

        /// <summary>
        /// The result of checking one Lab value against one display's gamut under one tolerance;
        /// callers key it by these three.
        /// </summary>
        public DisplayGamutInfo(int displayIndex, DeltaETolerance deltaETolerance, ColorValueLab lab, bool isOutOfGamutForDisplay)
        {
            DisplayIndex = displayIndex;
            DeltaETolerance = deltaETolerance;
            Lab = lab;
            IsOutOfGamutForDisplay = isOutOfGamutForDisplay;
        }

        public int DisplayIndex { get; private set; }

        public DeltaETolerance DeltaETolerance { get; private set; }

        public ColorValueLab Lab { get; private set; }

        private const string ToStringFormat = "{0} IsOutOfGamut:{1}";


        public string DefaultKey { get; private set; }


        public bool IsOutOfGamutForDisplay { get; private set; }


        /// <summary>
        /// Shows only DefaultKey, which the other constructor leaves null, so such an instance
        /// prints with an empty key.
        /// </summary>
        public override string ToString()
        {
            return string.Format(ToStringFormat, DefaultKey, IsOutOfGamutForDisplay);
        }
    }
}
