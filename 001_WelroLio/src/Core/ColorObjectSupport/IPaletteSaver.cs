using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ColorObjectSupport {
    /// <summary>
    /// Synchronous save and relocation of palette files. Callers must expect the listed exception
    /// types and should not treat every failure as a general error.
    /// </summary>
    public interface IPaletteSaver {

        /// <summary>
        /// Synchronously save the palette.
        /// </summary>
        /// <param name="palette">Palette to save.</param>
        /// <exception cref="FileSetNullException">Thrown if palette source file set is null.</exception>
        /// <exception cref="InvalidPaletteFileExtensionException">Thrown if palette file extension is not one of the single file types supported.</exception>
        /// <exception cref="PaletteFileAccessException">Throws if there is some problem accessing the palette file.</exception>
        /// <exception cref="PaletteSaveException">Thrown if there is some general problem saving the palette.</exception>
        /// <exception cref="PaletteSaveValidationException">Thrown when palette doesn't have enough data to save.</exception>
        void SavePalette(IPalette palette, IPalette eventSourcePalette = null);


        /// <summary>
        /// Synchronously move the PaletteFileName to the PaletteFullFileName location.
        /// 
        /// 1) Does nothing if the file names are identical.
        /// 2) Does nothing if the drive letters are different (current code can't handle that).
        /// 3) Deletes any file found in the destination directory.
        /// 4) Move the existing full file name file to the new name (removing the original file).
        /// 5) Sets the FullFilePath to be PaletteFullFileName.
        /// </summary>
        /// <param name="palette">Palette to save.</param>
        /// <exception cref="PaletteMoveException">Thrown if problem occurs when trying to move the palette file.</exception>
        /// <exception cref="FileSetPathArgumentException">Thrown if source path comes out to null or whitespace for some reason.</exception>
        void MovePaletteFile(IPalette palette);
    }
}
