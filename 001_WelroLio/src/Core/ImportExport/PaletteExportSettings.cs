/*
 * Holds the options for a palette export: the color export type, which color spaces to write
 * (plain, paired with an illuminant, or skipped), which custom resource types and namespaces to
 * include, and flags such as tint export and color spec reuse. Callers fill the list properties,
 * which start empty, through their getters, and can test them with the Has... properties before
 * reading. GetSingleColorSpaceItemToExportValues serves exports that target exactly one color
 * space. Clone gives a copy whose lists can change apart from the source.
 */
using System;
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Serialization;

namespace WelroLio.Core.ImportExport
{
    [Serializable]
    public class PaletteExportSettings : IPaletteExportSettings
    {
        /// <summary>
        /// Left null until the property getter first runs, which creates and stores an empty list.
        /// </summary>
        private IList<string> _customResourceNamespacesToExport;

        /// <summary>
        /// Reuse of a matching color spec is on by default; every other flag starts false.
        /// </summary>
        public PaletteExportSettings()
        {
            ShouldReuseMatchingColorSpec = true;
        }

        /// <summary>
        /// Chains to the default constructor so the reuse default also holds here.
        /// </summary>
        public PaletteExportSettings(ColorExportTypes colorExportType, IList<PaletteExportColorSpaceItem> colorSpaceItemsToExport) : this()
        {
            ColorExportType = colorExportType;
            ColorSpaceItemsToExport = colorSpaceItemsToExport;
        }

        public ColorExportTypes ColorExportType { get; set; }
        public bool ShouldExportTints { get; set; }
        public bool ShouldStripZenviraFromColorNames { get; set; }

        public bool ShouldReuseMatchingColorSpec { get; set; }

        public bool RequiresLoadedColorFileData { get; set; }

        public IList<string> CustomResourceNamespacesToExport
        {
            get { return _customResourceNamespacesToExport ?? (_customResourceNamespacesToExport = new List<string>()); }
        }

        public bool HasCustomResourceNamespacesToExport
        {
            get { return CustomResourceNamespacesToExport != null; }
        }

        /// <summary>
        /// Only the two-argument constructor sets this, so after the default constructor it stays
        /// null, which HasColorSpaceItemsToExport treats like an empty list.
        /// </summary>
        public IList<PaletteExportColorSpaceItem> ColorSpaceItemsToExport { get; private set; }

        public bool HasColorSpaceItemsToExport
        {
            get { return ColorSpaceItemsToExport != null && ColorSpaceItemsToExport.Count > 0; }
        }

        public void GetSingleColorSpaceItemToExportValues(out bool useBridgeColor, out ColorSpaces exportColorSpace)
        {
            // Callers must hold exactly one item: a null or empty list fails here, and two or more
            // fail below, with each item's ToString text joined by commas in the message.
            if (!HasColorSpaceItemsToExport) throw new ArgumentException("Check HasColorSpaceItemsToExport before calling.");

            if (ColorSpaceItemsToExport.Count != 1)
            {
                var colorSpaceItemsToExportText = String.Join(", ", ColorSpaceItemsToExport);
                throw new ArgumentException(String.Format("ColorSpaceItemsToExport should have exactly 1 item, but has [{0}].", colorSpaceItemsToExportText));
            }

            var colorSpaceItem = ColorSpaceItemsToExport[0];
            useBridgeColor = colorSpaceItem.IsBridgeColorValueKey;
            exportColorSpace = colorSpaceItem.ColorSpace;
        }

        public bool AreAllRetainedColorSpacesExported { get; set; }

        /// <summary>
        /// Starts as an empty list, and the private setter lets only Clone replace it.
        /// </summary>
        public IList<ColorSpaces> ColorSpacesToExport { get; private set; } = new List<ColorSpaces>();

        public IList<ColorSpaceIlluminantPair> ColorSpacesWithIlluminantToExport { get; private set; } = new List<ColorSpaceIlluminantPair>();

        public IList<ColorSpaces> ColorSpacesToSkip { get; private set; } = new List<ColorSpaces>();

        public bool HasColorSpacesToSkip
        {
            get { return ColorSpacesToSkip.Count > 0; }
        }

        public IList<FileCustomResourceTypes> CustomResourceTypesToExport { get; private set; } = new List<FileCustomResourceTypes>();

        public bool HasCustomResourceTypesToExport
        {
            get { return CustomResourceTypesToExport.Count > 0; }
        }

        /// <summary>
        /// The lists are copied, so changing the clone leaves these settings as they were.
        /// </summary>
        public IPaletteExportSettings Clone()
        {
            var clone = (PaletteExportSettings)MemberwiseClone();
            // Reading the source through its property creates the source's list when unset, so
            // afterwards both objects hold their own non-null list.
            clone._customResourceNamespacesToExport = new List<string>(CustomResourceNamespacesToExport);
            clone.ColorSpacesToExport = new List<ColorSpaces>(ColorSpacesToExport);
            clone.ColorSpacesWithIlluminantToExport = new List<ColorSpaceIlluminantPair>(ColorSpacesWithIlluminantToExport);
            clone.ColorSpacesToSkip = new List<ColorSpaces>(ColorSpacesToSkip);
            clone.CustomResourceTypesToExport = new List<FileCustomResourceTypes>(CustomResourceTypesToExport);
            return clone;
        }
    }
}
