/*
 * Holds one format's details. The constructor sets them and the setters are private, so an option
 * never changes after it is built. ToString returns the long description, not the short one.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ImportExport
{
    /// <summary>
    /// One file format a palette plug-in can import and/or export, as shown in the file dialogs.
    /// </summary>
    public class FileImportExportOption
    {
        public FileImportExportOption(string uniqueId, FileImportExportTypes fileType, string extension, string shortDescription,
            string description, bool isAvailableForImport, bool isAvailableForExport, bool supportsMultipleColorSpaces,
            params ColorSpaces[] supportedColorSpaces)
        {
            UniqueId = uniqueId;
            FileType = fileType;
            Extension = extension;
            ShortDescription = shortDescription;
            Description = description;
            IsAvailableForImport = isAvailableForImport;
            IsAvailableForExport = isAvailableForExport;
            SupportsMultipleColorSpaces = supportsMultipleColorSpaces;
            // Copies the params array into a new list, so later changes to the caller's array do
            // not reach the option. Passing no colour spaces gives an empty list. Passing an
            // explicit null array throws ArgumentNullException.
            SupportedColorSpaces = new List<ColorSpaces>(supportedColorSpaces);
        }

        /// <summary>
        /// FileImportExportOptionProvider matches this against "CxF3" to pick the default export
        /// filter.
        /// </summary>
        public string UniqueId { get; private set; }
        public FileImportExportTypes FileType { get; private set; }

        /// <summary>
        /// With the leading dot, lower case, as IFileUtility.GetExtension returns it (".cxf").
        /// </summary>
        public string Extension { get; private set; }
        public string ShortDescription { get; private set; }
        public string Description { get; private set; }
        public bool IsAvailableForImport { get; private set; }
        public bool IsAvailableForExport { get; private set; }
        public bool SupportsMultipleColorSpaces { get; private set; }
        /// <summary>
        /// Several colour spaces can be listed here whatever SupportsMultipleColorSpaces says; the
        /// constructor does not check the two against each other.
        /// </summary>
        public IList<ColorSpaces> SupportedColorSpaces { get; private set; }

        public override string ToString()
        {
            return Description;
        }
    }
}
