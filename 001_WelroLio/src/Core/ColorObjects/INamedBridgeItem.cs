using System;

namespace WelroLio.Core.ColorObjects
{
    /// <summary>
    /// Interface for a model that has a name, object identifier, availability flag,
    /// and a bridge to mode value.
    /// </summary>
    public interface INamedBridgeItem : INamedAvailableItem
    {
        #region Properties

        /// <summary>
        /// Optional item that is bridged to item having this.
        /// </summary>
        BridgeToModes BridgeToMode { get; }

        #region File Pointer Information

        /// <summary>
        /// Path to file data is in. This can either be absolute or relative, but must always
        /// be resolvable during runtime.
        /// </summary>
        string FilePath { get; }

        /// <summary>
        /// Version number of the file at the path pointer.
        /// </summary>
        string FileVersion { get; }

        /// <summary>
        /// Flag indicating if file at pointer path was found. This value is computed at runtime
        /// and does not come from any persistence, so shouldn't be relied on until palette
        /// and/or its simple attributes has been deserialized.
        /// </summary>
        bool IsMissingOnLocalSystem { get; set; }

        /// <summary>
        /// Folder the file is in (application or system), saved with the bridge-to link.
        /// </summary>
        ItemFileLocations FileLocation { get; }

        /// <summary>
        /// Name of the file in that folder, saved with the bridge-to link.
        /// </summary>
        string FileName { get; }

        #endregion

        #endregion
    }
}
