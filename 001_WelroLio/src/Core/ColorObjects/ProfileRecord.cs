using System;
using System.Collections.Generic;
using WelroLio.Core.Interop;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ColorObjects
{
	/// <summary>
	/// This class is used in the UI to represent a profile or its metadata.
	/// (The xrite dotnet library we're using provides the FriendlyName used as the overriding Name in this class.)
	/// </summary>
	[Serializable]
	public class ProfileRecord : NamedIdentifiedObjectBase, IProfileRecord
	{
		/// <summary>
		/// Unsupported color spaces still construct, with CoordinateCount 0, so callers must check
		/// it before using the profile as a bridged source.
		/// </summary>
		public ProfileRecord(string profileName, string filePath, string fileVersion, string deviceClass,
			XRColorSpace colorSpace, string colorSpaceName, DateTime createdDate)
		{
			Name = profileName;
			FilePath = filePath;
			FileVersion = fileVersion;
			DeviceClass = deviceClass;
			ColorSpace = colorSpace;
			ColorSpaceName = colorSpaceName;
			CreatedDate = createdDate;

			try
			{
				_coordinateCount = CoordinateCountForColorSpace(colorSpace);
			}
			catch (ApplicationException)
			{
				// We need to allow profiles to be examined even if they aren't colorspaces we "support", because
				// they can still be used for proofing or as the target of a from-lab translation.
				// This means that it is important for the user to never be allowed to choose one of these as a source being bridged.
				_coordinateCount = 0;	
			}
		}

		#region IAvailableItem members

		public bool IsAvailable => true;

		#endregion

		#region INamedBridgeItem members

		BridgeToModes INamedBridgeItem.BridgeToMode => BridgeToModes.Profile;

		public string FilePath { get; private set; }
		public string FileVersion { get; private set; }
		public bool IsMissingOnLocalSystem { get; set; }

		// Records are read from the system profile folder (ProfileRecordReader.GetSystemProfiles).
		public ItemFileLocations FileLocation => ItemFileLocations.System;
		public string FileName => System.IO.Path.GetFileName(FilePath);
		
		#endregion
		
		public string DeviceClass { get; private set; }
		public XRColorSpace ColorSpace { get; private set; }
		public DateTime CreatedDate { get; private set; }

		public string ColorSpaceName { get; private set; }

		private readonly int _coordinateCount;
		public int CoordinateCount => _coordinateCount;

		/// <summary>
		/// Channel count per color space, e.g. Lab is 3 and Cmyk is 4; any other space throws
		/// ApplicationException, which the constructor catches.
		/// </summary>
		private static int CoordinateCountForColorSpace(XRColorSpace colorSpace)
		{
			var result = 0;
			switch (colorSpace)
			{
				case XRColorSpace.Gray:
					result = 1;
					break;
				case XRColorSpace.XYZ:
				case XRColorSpace.Lab:
				case XRColorSpace.Luv:
				case XRColorSpace.Ycb:
				case XRColorSpace.Yxy:
				case XRColorSpace.Rgb:
				case XRColorSpace.Hsv:
				case XRColorSpace.Hls:
				case XRColorSpace.Cmy:
				case XRColorSpace.Lch:
					result = 3;
					break;
				case XRColorSpace.Cmyk:
					result = 4;
					break;
				case XRColorSpace.FiveColor:
					result = 5;
					break;
				case XRColorSpace.SixColor:
					result = 6;
					break;
				case XRColorSpace.SevenColor:
					result = 7;
					break;
				case XRColorSpace.EightColor:
					result = 8;
					break;
				default:
					throw new ApplicationException($"Coordinate count for colorspace {colorSpace} is not supported.");
			}
			return result;
		}

		private List<string> _extraColorNames;
		public IList<string> ExtraColorNames => _extraColorNames ?? (_extraColorNames = new List<string>());

		public void SetExtraColorNames(string[] extraColorNames)
		{
			ExtraColorNames.Clear();
			ExtraColorNames.AddRange(extraColorNames);
		}

		public bool HasExtraColorNames => _extraColorNames != null && _extraColorNames.Count > 0;

		#region Equality

		public bool Equals(ProfileRecord other)
		{
			if (ReferenceEquals(null, other))
			{
				return false;
			}
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			// Compares the extra names by content; GetHashCode below hashes only their count.
			return Equals(other.Name, Name)
				   && Equals(other.ColorSpace, ColorSpace)
				   && _extraColorNames.EqualsEnumerable(other._extraColorNames)
				   && Equals(other.FileVersion, FileVersion)
				   && Equals(other.DeviceClass, DeviceClass)
				   && other.CreatedDate.Equals(CreatedDate);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				var result = ColorSpace.GetHashCode();
				result = (result * 397) ^ (Name != null ? Name.GetHashCode() : 0);
				// Hashes the number of extra names, which equal records share.
				result = (result * 397) ^ (_extraColorNames != null ? _extraColorNames.Count : 0);
				result = (result * 397) ^ (FileVersion != null ? FileVersion.GetHashCode() : 0);
				result = (result * 397) ^ (DeviceClass != null ? DeviceClass.GetHashCode() : 0);
				result = (result * 397) ^ CreatedDate.GetHashCode();
				return result;
			}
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
			// Exact type check, so a subclass instance never equals a ProfileRecord.
			if (obj.GetType() != typeof(ProfileRecord))
			{
				return false;
			}
			return Equals((ProfileRecord)obj);
		}

		#endregion
	}
}
