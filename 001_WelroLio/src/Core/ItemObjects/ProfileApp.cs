/*
 * Describes an external profiling application by its executable path, with a display name and an
 * icon. Identity rests on the path alone, so Name and Image play no part in equality or hashing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;

namespace WelroLio.Core.ItemObjects
{
	[Serializable]
	[IsImmutable]
	public class ProfileApp : IProfileApp
	{
		public ProfileApp(string pathToExecutable)
		{
			PathToExecutable = pathToExecutable;
		}

		public string Name { get; set; }

		public string PathToExecutable { get; private set; }
		
		/// <summary>
		/// The bitmap is left out of XML serialization and has to be supplied again after loading.
		/// </summary>
		[XmlIgnore]
		public BitmapSource Image { get; set; }

		#region Equality methods

		protected bool Equals(ProfileApp other)
		{
			// Comparison is ordinal and case-sensitive, so two paths that differ only in letter
			// case are unequal.
			return string.Equals(PathToExecutable, other.PathToExecutable);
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

			// Requires the exact same runtime type, so a subclass instance never equals a base
			// instance.
			if (obj.GetType() != GetType())
			{
				return false;
			}

			return Equals((ProfileApp)obj);
		}

		public override int GetHashCode()
		{
			// Two null paths are equal and both hash to 0, which matches Equals.
			return PathToExecutable != null ? PathToExecutable.GetHashCode() : 0;
		}

		#endregion
	}
}
