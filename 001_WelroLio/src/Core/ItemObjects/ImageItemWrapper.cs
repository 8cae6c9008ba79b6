/*
 * Presents an item as a list of image palette items with a current position. A container
 * contributes each child that is an ImagePaletteItem, and a single ImagePaletteItem contributes
 * itself. The list is built on first read and cached, so later changes to the container's children
 * are not reflected.
 */
using System.Collections.Generic;

namespace WelroLio.Core.ItemObjects
{
    public class ImageItemWrapper
    {
        private List<ImagePaletteItem> _imagePaletteItems;
        private readonly IItem _item;

        public ImageItemWrapper(IItem item)
        {
            _item = item;
            // Starts at the first image.
            CurrentImageIndex = 0;
        }

        public int CurrentImageIndex { get; set; }
        public List<ImagePaletteItem> ImagePaletteItems
        {
            get
            {
                // Take care of the 2 types of image search response
                // If it's a single item or a list of items
                if (_imagePaletteItems == null)
                {
                    _imagePaletteItems = new List<ImagePaletteItem>();

                    // A container's non-image children are skipped, and an item that is neither a
                    // container nor an ImagePaletteItem leaves the list empty.
                    var container = _item as ContainerItem;
                    ImagePaletteItem imagePalette;
                    if (container != null)
                    {
                        foreach (var item in container.Items)
                        {
                            imagePalette = item as ImagePaletteItem;
                            if (imagePalette != null)
                            {
                                _imagePaletteItems.Add(imagePalette);
                            }
                        }

                        return _imagePaletteItems;
                    }

                    imagePalette = _item as ImagePaletteItem;
                    if (imagePalette != null)
                    {
                        _imagePaletteItems.Add(imagePalette);
                    }
                }
                return _imagePaletteItems;
            }
        }


        public ImagePaletteItem CurrentImagePaletteItem
        {
            get
            {
                // Returns null instead of throwing when the index is past the end; with two
                // images, index 2 gives null.
                return ImagePaletteItems != null && CurrentImageIndex < ImagePaletteItems.Count
                           ? ImagePaletteItems[CurrentImageIndex]
                           : null;
            }
        }
    }
}
