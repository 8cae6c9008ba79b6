namespace WelroLio.Core.ColorObjects
{
    /// <summary>
    /// Interface for a model that has a name and object identifier.
    /// </summary>
    public interface INamedIdentifiedItem
    {
        #region Methods

        /// <summary>
        /// Generate new id value, setting <see cref="ObjectId"/> property with result.
        /// </summary>
        void GenerateObjectId();

        #endregion

        #region Properties

        /// <summary>
        /// Id for object, which uniquely identifies it.
        /// </summary>
        string ObjectId { get; set; }

        /// <summary>
        /// Externally set name value.
        /// </summary>
        string Name { get; set; }

        #endregion
    }
}
