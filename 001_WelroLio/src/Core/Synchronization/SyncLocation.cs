/*
 * Describes a sync target: a directory plus the file format used there. The format comes either
 * from a FileImportExportOption, whose extension and file type are copied onto this object, or
 * from an extension and type given directly. The option object is excluded from binary and XML
 * serialization, so after a round trip only Directory, Extension and FileType remain and
 * FileOption is null. Equality and hashing use the option as well as those three properties.
 */
using System;
using WelroLio.Core.ImportExport;

namespace WelroLio.Core.Synchronization
{
    [Serializable]
    public class SyncLocation : ICloneable
    {
        /// <summary>
        /// Not serialized; Extension and FileType carry the serializable part of the option.
        /// </summary>
        [NonSerialized]
        private FileImportExportOption _fileOption;

        public SyncLocation(string directory, FileImportExportOption fileOption)
        {
            Directory = directory;
            FileOption = fileOption;
        }

        public SyncLocation(string directory, string extension, FileImportExportTypes fileType)
        {
            Directory = directory;
            Extension = extension;
            FileType = fileType;
        }

        /// <summary>
        /// Parameterless constructor for serializers and subclasses.
        /// </summary>
        protected SyncLocation() { }

        public string Directory { get; set; }

        public string Extension { get; set; }

        public FileImportExportTypes FileType { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public FileImportExportOption FileOption
        {
            get { return _fileOption; }
            set { SetFileOption(value, true); }
        }

        public void SetFileOption(FileImportExportOption value, bool setExtensionAndFileType)
        {
            _fileOption = value;

            // Passing false stores only the option. With true, a null option clears Extension and
            // sets FileType to NotSet.
            if (setExtensionAndFileType)
            {
                Extension = _fileOption == null ? null : _fileOption.Extension;
                FileType = _fileOption == null ? FileImportExportTypes.NotSet : _fileOption.FileType;
            }
        }

        public override string ToString()
        {
            return string.Format("Directory: {0}, Extension: {1}, FileType: {2}", Directory, Extension, FileType);
        }

        public bool Equals(SyncLocation other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // The option is compared with object.Equals. Two locations with identical properties
            // can therefore still differ when they hold distinct option objects, unless the option
            // type defines value equality.
            return Equals(other._fileOption, _fileOption) && Equals(other.Directory, Directory) && Equals(other.Extension, Extension) && Equals(other.FileType, FileType);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // The exact type must match, so a subclass instance never equals a plain SyncLocation.
            if (obj.GetType() != typeof(SyncLocation))
            {
                return false;
            }
            return Equals((SyncLocation)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = _fileOption != null ? _fileOption.GetHashCode() : 0;
                // Each field is combined by multiplying by 397 and XORing. Unchecked lets the
                // multiplication wrap on overflow instead of throwing.
                hashCode = (hashCode * 397) ^ (Directory != null ? Directory.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Extension != null ? Extension.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ FileType.GetHashCode();
                return hashCode;
            }
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public SyncLocation Clone()
        {
            // Shallow copy, so the clone shares the same option reference as the source.
            var copy = (SyncLocation)MemberwiseClone();
            return copy;
        }
    }
}
