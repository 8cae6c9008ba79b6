/*
 * Shared file extension strings. Every extension includes its leading dot, while the separator and
 * the wildcard are kept apart so patterns such as "*" plus ".icc" can be built from them.
 */
namespace WelroLio.Core.ImportExport
{
    public static class FileExtensions
    {
        public const string FileExtensionSeparator = ".";
        public const string FileExtensionWildcard = "*";
        /// <summary>
        /// ICC colour profiles use either .icc or .icm, so both extensions are listed.
        /// </summary>
        public const string IccExtension = ".icc";
        public const string IcmExtension = ".icm";
        public const string DataExtension = ".data";
        public const string XmlExtension = ".xml";
        public const string LogExtension = ".log";
        public const string PdfExtension = ".pdf";
        public const string BatchExtension = ".bat";
        public const string BackupExtension = ".bak";
        public const string TrialDataExtension = ".trl";
        public const string LicenseExtension = ".lic";
        public const string AcbExtension = ".acb";
        public const string AcoExtension = ".aco";
        public const string AseExtension = ".ase";
        public const string CxfExtension = ".cxf";
        public const string QclExtension = ".qcl";
        public const string TextExtension = ".txt";
        public const string PlistExtension = ".plist";
        /// <summary>
        /// These are consts, so each value is compiled into its callers; changing one means
        /// rebuilding them.
        /// </summary>
        public const string ExeExtension = ".exe";
    }
}
