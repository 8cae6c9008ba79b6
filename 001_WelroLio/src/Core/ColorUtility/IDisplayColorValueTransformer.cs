namespace WelroLio.Core.ColorUtility
{
    /// <summary>
    /// Interface for object that can perform LAB color transformation using the display profiles.
    /// </summary>
    public interface IDisplayColorValueTransformer
    {
        /// <summary>
        /// Transform LAB value to RGB for the display at the given index.
        /// </summary>
        byte[] TransformLabToDisplayRgb(int displayIndex, double labL, double labA, double labB);

        /// <summary>
        /// Converts display RGB bytes to a LAB triple using that display's profile.
        /// </summary>
        double[] TransformDisplayRgbToLab(int displayIndex, byte r, byte g, byte b);

        /// <summary>
        /// Converts LAB to the display space and back to LAB; the difference from the input shows
        /// how far the display falls short of the color.
        /// </summary>
        double[] RoundtripLab(int displayIndex, double labL, double labA, double labB);
    }
}
