
namespace WelroLio.Core.Serialization
{
    /// <summary>
    /// Contains the different CxF custom resource types.
    /// </summary>
    public enum CxfCustomResourceTypes
    {
        /// <summary>
        /// NotSet is zero, so a default or uninitialized field reads as no resource type. Members
        /// carry implicit values, so inserting or reordering them changes the numbers of later
        /// ones.
        /// </summary>
        NotSet,
        Palette,
        FanDeck,
        MeasurementMatch
    }
}
