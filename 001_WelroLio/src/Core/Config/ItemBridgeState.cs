/*
 * Serializable record of what an item is bridged to: the bridge mode, the target name and object
 * id, and the file location, name and version. The setters are private, so only the constructor
 * assigns them here, and ToString formats name and mode for display.
 */
using System;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Config
{
    [Serializable]
    public class ItemBridgeState
    {
        /// <summary>
        /// The parameter bridgeToItemLocation is stored as BridgeToItemFileLocation; the other
        /// arguments map one to one by name.
        /// </summary>
        public ItemBridgeState(BridgeToModes bridgeToMode, string bridgeToItemName, string bridgeToItemObjectId,
                               ItemFileLocations bridgeToItemLocation, string bridgeToItemFileName,
                               string bridgeToItemFileVersion)
        {
            BridgeToMode = bridgeToMode;
            BridgeToItemName = bridgeToItemName;
            BridgeToItemObjectId = bridgeToItemObjectId;
            BridgeToItemFileLocation = bridgeToItemLocation;
            BridgeToItemFileName = bridgeToItemFileName;
            BridgeToItemFileVersion = bridgeToItemFileVersion;
        }

        public BridgeToModes BridgeToMode { get; private set; }
        public string BridgeToItemName { get; private set; }
        public string BridgeToItemObjectId { get; private set; }
        public ItemFileLocations BridgeToItemFileLocation { get; private set; }
        public string BridgeToItemFileName { get; private set; }
        public string BridgeToItemFileVersion { get; private set; }

        public override string ToString()
        {
            // A name "Sky Blue" with mode Profile gives "Sky Blue (Profile)"; a null name formats
            // as empty, giving " (Profile)".
            return String.Format("{0} ({1})", BridgeToItemName, BridgeToMode);
        }
    }
}
