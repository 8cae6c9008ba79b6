namespace WelroLio.Core.ColorObjects
{
    /// <summary>
    /// Color value defined using CIE XYZ components.
    /// </summary>
    public interface IColorValueXyz : IColorValueTristimulus
    {
        /// <summary>
        /// XYZ X component.
        /// </summary>
        double X { get; }

        /// <summary>
        /// XYZ Y component.
        /// </summary>
        double Y { get; }

        /// <summary>
        /// XYZ Z component.
        /// </summary>
        double Z { get; }
    }
}
