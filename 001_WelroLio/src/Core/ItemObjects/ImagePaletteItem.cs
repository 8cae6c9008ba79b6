using System;
using System.Runtime.Serialization;
using System.Windows.Media.Imaging;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ItemObjects
{
    /// <summary>
    /// Only the image path is serialized, so after deserialization Image stays null until something
    /// reloads it from ImagePath.
    /// </summary>
    [Serializable]
    public class ImagePaletteItem : PaletteItem
    {
        private BitmapImage _paletteImage;

        public ImagePaletteItem(Palette palette, BitmapImage paletteImage)
            : base(palette)
        {
            _paletteImage = paletteImage;
        }

        public BitmapImage Image
        {
            get { return _paletteImage; }
            set
            {
                _paletteImage = value;
                // Raises Icon as well, since the displayed icon is derived from the image.
                NotifyPropertyChanged("Icon");
                NotifyPropertyChanged("Image");
            }
        }

        public string ImagePath { get; set; }

        // Serialization methods
        protected ImagePaletteItem(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The BitmapImage object would be big, so we will restore it from the path string.
            ImagePath = info.GetString(ImagePathKey);
        }

        private const string ImagePathKey = "ImagePath";

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // The BitmapImage object would be big, so we will restore it from the path string.
            info.AddValue(ImagePathKey, ImagePath);
        }

        public override PaletteItem Clone()
        {
            // Shares the same BitmapImage instance instead of copying it.
            var pi = new ImagePaletteItem((Palette)Palette, Image) { ImagePath = ImagePath, IsSelected = IsSelected };
            return pi;
        }
    }
}
