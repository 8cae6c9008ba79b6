using WelroLio.Core.ColorObjects;
using System.Collections.Generic;

namespace WelroLio.Core.ColorUtility
{
    /// <summary>
    /// Pulls swatch colors out of encoded image data.
    /// </summary>
    public interface IImageColorExtractor
    {
        /// <summary>
        /// Extract swatches from the supplied image data.
        /// </summary>
        IList<IColor> ExtractColorsFromImageData(byte[] imageData);
        void ExtractColorsFromImage(ItemObjects.ImagePaletteItem imagePaletteItem);
    }
}
