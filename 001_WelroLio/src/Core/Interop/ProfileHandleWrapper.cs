/*
 * Wraps an unmanaged profile handle with its name, file location, file name, version and color
 * space as a bridgeable named item. The constructor fixes the coordinate count from the color
 * space and then resolves a display name for that space from resources, so an unsupported color
 * space throws during construction. INamedBridgeItem members are implemented explicitly:
 * BridgeToMode reports Profile and FilePath returns the stored file name. Extra color names start
 * empty and are replaced as a whole by SetExtraColorNames.
 */
using System;
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Properties;

namespace WelroLio.Core.Interop
{
    public class ProfileHandleWrapper : NamedIdentifiedObjectBase, INamedBridgeItem
    {
        private readonly XRColorSpaces _colorSpace;
        private readonly int _coordinateCount;
        private readonly ItemFileLocations _fileLocation;
        private readonly string _fileName;
        private readonly string _fileVersion;
        /// <summary>
        /// Holds one list instance for the object's lifetime; ExtraColorNames returns this
        /// reference and SetExtraColorNames refills it, so a reference a caller already holds sees
        /// the new contents.
        /// </summary>
        private readonly List<string> _extraColorNames;

        /// <summary>
        /// Resource key pattern; the enum value Cmyk becomes the key "XRColorSpace_Cmyk".
        /// </summary>
        private const string DisplayNameResourceKeyFormat = "XRColorSpace_{0}";
        
        public ProfileHandleWrapper(
            IntPtr profileHandle,
            string profileName,
            ItemFileLocations fileLocation,
            string fileName,
            string fileVersion,
            XRColorSpaces colorSpace)
        {
            ProfileHandle = profileHandle;
            Name = profileName;
            _fileLocation = fileLocation;
            _fileName = fileName;
            _fileVersion = fileVersion;
            _colorSpace = colorSpace;
            // Throws ApplicationException for any color space outside the switch, before the
            // display name is resolved, so no wrapper is built for it.
            _coordinateCount = CoordinateCountForColorSpace(colorSpace);

            _extraColorNames = new List<string>();
            SetColorSpaceDisplayName();
        }

        private void SetColorSpaceDisplayName()
        {
            string key = String.Format(DisplayNameResourceKeyFormat, ColorSpace);
            // Falls back to the enum name when the lookup returns null; with no entry for
            // "XRColorSpace_Lab" the display name is "Lab".
            ColorSpaceName = Resources.ResourceManager.GetString(key) ?? ColorSpace.ToString();
        }
        
        //
        // Properties
        //

        public IntPtr ProfileHandle { get; set; }

        public bool IsAvailable
        {
            get { return true; }
        }

        BridgeToModes INamedBridgeItem.BridgeToMode
        {
            get { return BridgeToModes.Profile; }
        }

        public ItemFileLocations FileLocation { get { return _fileLocation; } }

        public string FileName
        {
            get { return _fileName; }
        }

        /// <summary>
        /// The path reported through the interface is the stored file name itself; no directory is
        /// combined with it.
        /// </summary>
        string INamedBridgeItem.FilePath
        {
            get { return _fileName; }
        }

        bool INamedBridgeItem.IsMissingOnLocalSystem { get; set; }

        public string FileVersion
        {
            get { return _fileVersion; }
        }

        /// <summary>
        /// Nothing is filtered here; the unfiltered name is Name itself.
        /// </summary>
        public string UnfilteredName { get { return Name; } }

        public XRColorSpaces ColorSpace { get { return _colorSpace; } }

        public string ColorSpaceName { get; private set; }

        public int CoordinateCount { get { return _coordinateCount; } }

        public List<string> ExtraColorNames { get { return _extraColorNames; } }

        // 
        // Methods
        //

        public void SetExtraColorNames(string[] extraColorNames)
        {
            // Clear followed by AddRange replaces the names instead of appending; a null array
            // makes AddRange throw after the list has already been cleared.
            _extraColorNames.Clear();
            _extraColorNames.AddRange(extraColorNames);
        }

        public override string ToString()
        {
            return Name;
        }

        private static int CoordinateCountForColorSpace(XRColorSpaces colorSpace)
        {
            // Gray has 1 channel, the listed three-component spaces have 3, Cmyk has 4, and the
            // n-color spaces have n, from FiveColor = 5 to EightColor = 8.
            switch (colorSpace)
            {
                case XRColorSpaces.Gray:
                    return 1;
                case XRColorSpaces.XYZ:
                case XRColorSpaces.Lab:
                case XRColorSpaces.Luv:
                case XRColorSpaces.Ycb:
                case XRColorSpaces.Yxy:
                case XRColorSpaces.Rgb:
                case XRColorSpaces.Hsv:
                case XRColorSpaces.Hls:
                case XRColorSpaces.Cmy:
                case XRColorSpaces.Lch:
                    return 3;
                case XRColorSpaces.Cmyk:
                    return 4;
                case XRColorSpaces.FiveColor:
                    return 5;
                case XRColorSpaces.SixColor:
                    return 6;
                case XRColorSpaces.SevenColor:
                    return 7;
                case XRColorSpaces.EightColor:
                    return 8;
                default:
                    // Any value not listed above throws instead of getting a default count.
                    throw new ApplicationException(String.Format("Colorspace {0} not supported.", colorSpace));
            }
        }
    }
}
