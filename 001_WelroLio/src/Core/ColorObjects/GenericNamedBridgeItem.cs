/*
 * A named, identified item that also records a bridge mode and the file it maps to: its path,
 * name, version and location, and whether it is missing locally.
 */
using System;

namespace WelroLio.Core.ColorObjects
{
    [Serializable]
    public class GenericNamedBridgeItem : GenericNamedItem, INamedBridgeItem
    {
        public GenericNamedBridgeItem()
            : this(BridgeToModes.None)
        {
        }

        public GenericNamedBridgeItem(BridgeToModes bridgeToMode)
        {
            BridgeToMode = bridgeToMode;
        }

        #region Implementation of INamedBridgeItem

        public BridgeToModes BridgeToMode { get; set; }

        public string FilePath { get; set; }

        public void ClearFilePath()
        {
            FilePath = null;
        }

        public string FileVersion { get; set; }

        public bool IsMissingOnLocalSystem { get; set; }

        public ItemFileLocations FileLocation { get; set; }

        public string FileName { get; set; }

        #endregion

        /// <summary>
        /// A copy with the same ObjectId, so it still names the same item.
        /// </summary>
        public GenericNamedBridgeItem Clone()
        {
            // Fields are copied one for one, so assigning a property on the copy leaves the
            // original unchanged.
            return (GenericNamedBridgeItem)MemberwiseClone();
        }
    }
}
