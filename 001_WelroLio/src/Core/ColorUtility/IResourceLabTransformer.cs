namespace WelroLio.Core.ColorUtility
{
    /// <summary>
    /// Object that can transform values between LAB and GCR rgb and cmyk transforms
    /// using the resource ICC profiles provided.
    /// </summary>
    public interface IResourceLabTransformer
    {
        /// <summary>
        /// Transform RGB to LAB using the resource rgb profile.
        /// </summary>
        double[] TransformRgbToLab(double r, double g, double b);

        /// <summary>
        /// Transform CMYK to LAB using the resource cmyk profile.
        /// </summary>
        double[] TransformCmykToLab(double cmykC, double cmykM, double cmykY, double cmykK);

        /// <summary>
        /// Converts CMYK to LAB and back with the resource CMYK profile, giving the CMYK that
        /// profile reproduces.
        /// </summary>
        double[] RoundtripCmykViaLab(double cmykC, double cmykM, double cmykY, double cmykK);

        /// <summary>
        /// Converts RGB to LAB and back with the resource RGB profile.
        /// </summary>
        double[] RoundtripRgbViaLab(double r, double g, double b);
    }
}
