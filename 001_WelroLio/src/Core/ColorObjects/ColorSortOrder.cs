using System.Collections.Generic;
using WelroLio.Properties;

namespace WelroLio.Core.ColorObjects
{
	/// <summary>
	/// Provides a managed list of color order types that has names that should be used when localized.
	/// </summary>
	/// <remarks>
	/// Do not instantiate from this class. Use default instances from here.
	/// To use a new translation just create a resource culture(ex: Resources.es-US.Designer.cs)
	/// and do the translations for the resource keys.
	/// </remarks>
	[System.Serializable]
	public class ColorSortOrder
	{
		private const string SortNameKeyFormat = "ColorSortOrder_{0}";

		private readonly ColorSortOrderTypes _sortType;
		private readonly string _sortName;

		private ColorSortOrder(ColorSortOrderTypes sortType)
		{
			_sortType = sortType;
			// Builds keys like "ColorSortOrder_Name" from the enum name, so renaming an enum
			// member needs a matching resource key.
			var resourceKey = string.Format(SortNameKeyFormat, _sortType);
			// The name is looked up once at construction in the culture current then; a later
			// culture change does not update these shared instances.
			_sortName = Resources.ResourceManager.GetString(resourceKey, Resources.Culture);
		}

		public ColorSortOrderTypes SortType
		{
			get { return _sortType; }
		}

		public string SortName
		{
			get { return _sortName; }
		}

		#region Equality Members

		public override string ToString()
		{
			return SortName;
		}

		public bool Equals(ColorSortOrder obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			// Sort name takes part in equality, so the same sort type resolved under two cultures
			// compares unequal.
			return Equals(obj._sortType, _sortType) && Equals(obj._sortName, _sortName);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != typeof(ColorSortOrder)) return false;
			return Equals((ColorSortOrder)obj);
		}

		public override int GetHashCode()
		{
			// A missing resource yields a null name, which hashes as zero.
			unchecked { return (_sortType.GetHashCode() * 397) ^ (_sortName != null ? _sortName.GetHashCode() : 0); }
		}

		public static bool operator ==(ColorSortOrder left, ColorSortOrder right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(ColorSortOrder left, ColorSortOrder right)
		{
			return !Equals(left, right);
		}

		#endregion

		/// <summary>
		/// User controlled sort
		/// </summary>
		public static readonly ColorSortOrder DefaultSortOrder = new ColorSortOrder(ColorSortOrderTypes.Default);

		/// <summary>
		/// By color name sort
		/// </summary>
		public static readonly ColorSortOrder NameSortOrder = new ColorSortOrder(ColorSortOrderTypes.Name);

		/// <summary>
		/// By color category sort (Like "Pop", or "Metallic" or "Pastel")
		/// </summary>
		public static readonly ColorSortOrder CategorySortOrder = new ColorSortOrder(ColorSortOrderTypes.Category);

		/// <summary>
		/// By luminance sort
		/// </summary>
		public static readonly ColorSortOrder LuminanceSortOrder = new ColorSortOrder(ColorSortOrderTypes.Luminance);

		/// <summary>
		/// By similarity sort (Base color specified)
		/// </summary>
		public static readonly ColorSortOrder SimilaritySortOrder = new ColorSortOrder(ColorSortOrderTypes.Similarity);

		/// <summary>
		/// Declared after the instances it lists, since static fields initialize in text order;
		/// moved above them it would hold nulls.
		/// </summary>
		public static readonly List<ColorSortOrder> SortOrders = new List<ColorSortOrder> {DefaultSortOrder, NameSortOrder, CategorySortOrder, LuminanceSortOrder, SimilaritySortOrder};
	}
}
