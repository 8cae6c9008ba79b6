/*
 * A node in a tree of palette groups that holds either palettes or child groups, with
 * ShouldGroupContainPalettes choosing which list decides emptiness. Both lists are created on
 * first access, so callers never see null. Display text, origin and type, source paths and an
 * optional ordering of object ids are plain settable properties.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Models
{
	public class PaletteGroup
	{
		private IList<IPalette> _palettes;
		private IList<PaletteGroup> _groups;

		public PaletteGroup()
		{
			// Defaults to a palette-holding group, so IsEmpty checks Palettes unless a caller
			// switches this off.
			ShouldGroupContainPalettes = true;
		}

		public string LocalizedName { get; set; }
		public string LocalizedDescription { get; set; }
		public string FullLocalizedName
		{
			get
			{ 
				// With only a null description the result is just the name. For example, "Basic"
				// and "Set" give "Basic Set", while an empty description still adds a trailing
				// space.
				if (LocalizedDescription == null) 
				{ 
					return LocalizedName; 
				} 

				return string.Format("{0} {1}", LocalizedName, LocalizedDescription); 
			}
		}

		public override string ToString() 
		{ 
			return string.Format("{0} ({1} {2})", LocalizedName, PaletteOrigin, PaletteType); 
		}

		public PaletteOrigins PaletteOrigin { get; set; }
		public PaletteTypes PaletteType { get; set; }

		public string SourceDirPath { get; set; }

		public bool UsesOverridingPalettesDirPath { get; set; }
		public string OverridingPalettesDirPath { get; set; }

		public IList<string> OrderedObjectIds { get; set; }

		public bool HasOrderedObjectIds
		{
			get
			{
				// Both null and an empty list count as having no ordering.
				return OrderedObjectIds != null && OrderedObjectIds.Count > 0;
			}
		}

		public bool ShouldGroupContainPalettes { get; set; }

		public IList<IPalette> Palettes
		{
			get
			{
				// Lazy creation makes the getter always return the same writable list, so callers
				// add to it directly.
				return _palettes ?? (_palettes = new List<IPalette>());
			}
		}

		public IList<PaletteGroup> Groups
		{
			get
			{
				return _groups ?? (_groups = new List<PaletteGroup>());
			}
		}

		public bool IsEnabled
		{
			get { return !IsEmpty; }
		}

		public bool ShouldHideGroupWhenEmpty { get; set; }

		public bool IsEmpty
		{
			get
			{
				// For a group of groups, only child groups count, and any palettes it holds are
				// ignored.
				if (!ShouldGroupContainPalettes)
				{
					return Groups.Count == 0;
				}

				return Palettes.Count == 0;
			}
		}
	}
}
