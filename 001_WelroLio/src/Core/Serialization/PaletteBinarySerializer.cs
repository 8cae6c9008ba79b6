using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;

namespace WelroLio.Core.Serialization
{
    /// <summary>
    /// Serializes and deserializes a <see cref="Palette"/> to a binary file.
    /// </summary>
    [InjectedSingleton]
    public class PaletteBinarySerializer : IPaletteBinarySerializer
    {
        private readonly IBinarySerializerWrapper<Palette> _binarySerializerWrapper;

        /// <summary>
        /// Creates a new instance with the given dependencies.
        /// </summary>
        /// <param name="binarySerializerWrapper">For doing the low-level conversions.</param>
        public PaletteBinarySerializer(IBinarySerializerWrapper<Palette> binarySerializerWrapper)
        {
            _binarySerializerWrapper = binarySerializerWrapper;
        }

        /// <summary>
        /// Reads a palette from binary file.
        /// </summary>
        /// <param name="filePath">Location of binary file.</param>
        /// <returns>The palette read from the file.</returns>
        public Palette ReadPalette(string filePath)
        {
            return _binarySerializerWrapper.ReadFromFile(filePath);
        }

        /// <summary>
        /// Writes a palette to a binary file.
        /// </summary>
        /// <param name="palette">Palette to write.</param>
        /// <param name="filePath">File to write to.</param>
        public void WritePalette(Palette palette, string filePath)
        {
            var writablePalette = ClonePaletteForSerializationWrite(palette);

            _binarySerializerWrapper.WriteToFile(filePath, writablePalette);
        }

        /// <summary>
        /// Clones a Palette for serialization, marking the
        /// <see cref="Palette.BridgeToItem"/> object as unavailable.
        /// </summary>
        /// <param name="palette">Original Palette instance.</param>
        /// <returns>New Palette instance.</returns>
        /// <remarks>We are going to mark the <see cref="Palette.BridgeToItem"/>
        /// property as unavailable because we're not going to copy that big
        /// resource to the serialization output.</remarks>
        private static Palette ClonePaletteForSerializationWrite(Palette palette)
        {
            // The clone is made with cloned colors so that replacing the bridge item below never
            // changes the caller's palette or its colors.
            var writablePalette = (Palette)palette.Clone(useColorClones: true);

            // Without a bridge item the clone is written as is; nothing needs to be swapped out.
            if (writablePalette.HasBridgeToItem)
            {
                var bridgeToItem = writablePalette.BridgeToItem;
                // Only the identifying fields of the bridge item are carried over, so the written
                // file records which bridge was linked without holding the bridge's own content.
                var itemUnavailableOnDeserialize = new GenericNamedBridgeItem
                    {
                        ObjectId = bridgeToItem.ObjectId,
                        Name = bridgeToItem.Name,
                        BridgeToMode = bridgeToItem.BridgeToMode,
                        FileLocation = bridgeToItem.FileLocation,
                        FileName = bridgeToItem.FileName,
                        FileVersion = writablePalette.BridgeToItemOriginalFileVersion,
                        IsAvailable = false
                    };
                writablePalette.SetBridgeToItem(itemUnavailableOnDeserialize, false);
                // Setting the bridge item may change the completeness flag, so it is restored from
                // the source palette to keep the written value matching the caller's.
                writablePalette.IsBridgeInfoComplete = palette.IsBridgeInfoComplete;
            }

            return writablePalette;
        }
    }
}
