namespace WelroLio.Core.ColorObjects
{
    /// <summary>
    /// Interface for a model that has a name, object identifier, and 
    /// availability flag.
    /// </summary>
    public interface INamedAvailableItem : INamedIdentifiedItem
    {
        #region Properties

        /// <summary>
        /// Flag indicating if item is available for use.
        /// </summary>
        bool IsAvailable { get; }

        #endregion
    }
}
