/*
 * Chooses a bitmap icon for a tree or list item and also stores it in the item's Icon property.
 * Convert tries the rules for container, image palette, device item, palette and simple item in
 * that order. A later rule runs only while the result is still null, so the first rule that gives
 * a non-null image decides. Most icons come from the injected image cache by file name. Palette
 * and simple items throw for unknown enum values. The same logic serves both the IValueConverter
 * entry point and the direct BitmapImage overload.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using WelroLio.Core.Config;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.Utility;

namespace WelroLio.UI.Converters
{
    [InjectedSingleton]
    public class ItemToIconConverter : IItemToIconConverter
    {
        private readonly IImageCache _imageCache;

        public ItemToIconConverter(IImageCache imageCache)
        {
            _imageCache = imageCache;
        }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value);
        }

        #endregion

        #region IItemToIconConverter Members

        public BitmapImage Convert(object value)
        {
            // Any value that is not an IItem gives null, and no Icon is written.
            var iitem = value as IItem;
            if (iitem == null)
                return null;

            BitmapImage image = null;

            var containerItem = value as ContainerItem;
            if (containerItem != null)
            {
                image = GetContainerIcon(containerItem);
            }

            // Each later cast runs only while image is still null. A Root or Device container,
            // whose rule returns null, therefore still falls through to the other casts. For a
            // value that matches several types, the order decides which rule wins.
            if (image == null)
            {
                var imagePaletteItem = value as ImagePaletteItem;
                if (imagePaletteItem != null)
                {
                    image = GetImagePaletteIcon(imagePaletteItem);
                }
            }

            if (image == null)
            {
                var devicePaletteItem = value as IDeviceItem;
                if (devicePaletteItem != null)
                {
                    image = GetDeviceItemIcon(devicePaletteItem);
                }
            }

            if (image == null)
            {
                var p = value as PaletteItem;
                if (p != null)
                {
                    image = GetPaletteIcon(p);
                }
            }

            if (image == null)
            {
                var simpleItem = value as SimpleItem;
                if (simpleItem != null)
                {
                    image = GetSimpleIcon(simpleItem);
                }
            }

            // Writes the result back even when it is null, which clears any earlier icon on the
            // item.
            iitem.Icon = image;
            return image;
        }

        #endregion

        private BitmapImage GetContainerIcon(ContainerItem containerItem)
        {
            switch (containerItem.ContainerType)
            {
                case ContainerTypes.Custom:
                    // A custom container keeps its own Icon, which Convert then assigns back
                    // unchanged.
                    return containerItem.Icon;

                case ContainerTypes.BridgeFolder:
                case ContainerTypes.Folder:
                case ContainerTypes.SearchResults:
                case ContainerTypes.FilterResults:
                    return _imageCache.GetImage("FolderIcon.png");

                case ContainerTypes.Root:
                case ContainerTypes.Device:
                    return null;

                default:
                    // Any ContainerType not listed above throws, so a new enum value needs its own
                    // case here.
                    throw new ApplicationException("Unhandled ContainerType");
            }
        }

        private static BitmapImage GetImagePaletteIcon(ImagePaletteItem imagePaletteItem)
        {
            return (imagePaletteItem.Image);
        }

        private BitmapImage GetPaletteIcon(PaletteItem paletteItem)
        {
            // Assumes the item's Palette is the concrete Core Palette, because any other type
            // fails the cast. Changed gives the warning icon, Missing gives the missing icon, and
            // every other status falls through to the plain palette icon.
            switch (((WelroLio.Core.ColorObjects.Palette)paletteItem.Palette).BridgeToItemStatus)
            {
                case WelroLio.Core.ColorObjects.ItemFileStatuses.Changed:
                    return _imageCache.GetImage("PaletteIconWarning.tif");

                case WelroLio.Core.ColorObjects.ItemFileStatuses.Missing:
                    return _imageCache.GetImage("PaletteIconMissing.tif");
            }
            return _imageCache.GetImage("PaletteIcon.tif");
        }

        private static BitmapImage GetDeviceItemIcon(IDeviceItem devicePaletteItem)
        {
            // The icon is the measure image from the device's branding, the same image
            // DeviceStatusViewModel shows once a device is calibrated.
            return devicePaletteItem.DeviceInfo.Branding.MeasureImage;
        }

        private BitmapImage GetSimpleIcon(SimpleItem simpleItem)
        {
            switch (simpleItem.SimpleItemType)
            {
                case SimpleItemTypes.Display:
                    return _imageCache.GetImage("LCDMonitor.png");

                case SimpleItemTypes.Printer:
                    return _imageCache.GetImage("Printer.png");

                case SimpleItemTypes.Portal:
                    return _imageCache.GetImage("WebIcon.tiff");
            }

            // Display, Printer and Portal are the only handled types; any other SimpleItemType
            // throws.
            throw new ApplicationException("Unhandled SimpleItemType");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
