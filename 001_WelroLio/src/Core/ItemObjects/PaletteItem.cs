using System;
using System.Runtime.Serialization;
using System.Windows.Media.Imaging;
using StructureMap;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.StateTrackers;
using WelroLio.UI.Core;


namespace WelroLio.Core.ItemObjects
{
    /// <summary>
    /// A class that is a singular UI item that wraps a palette (domain) object
    /// that was loaded by the importer.
    /// </summary>
	[Serializable]
	public class PaletteItem : SelectableItem<IPalette>, IPaletteItem, IItem
	{
		private const string PaletteObjectIdKey = "PaletteObjectId";

		private bool _isEditingName;

		/// <summary>
		/// A palette node of the library tree (ContainerItem), made by the item factory.
		/// </summary>
		[DefaultConstructor]
		public PaletteItem(Palette palette)
			: this(palette, InjectionContainerHolder.GetInstance<WelroLio.Core.Utility.IDelegateHelper>())
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="PaletteItem"/> class.
        /// </summary>
        /// <param name="palette">The palette object this item wraps.</param>
        /// <param name="delegateHelper">Utility object to help create common delegate functionality.</param>
	    public PaletteItem(IPalette palette, WelroLio.Core.Utility.IDelegateHelper delegateHelper)
            : base(palette, delegateHelper)
        {
            // Once selected, a palette cannot be unselected through the property, so another
            // palette has to be chosen instead.
            CanBeUnselectedViaProperty = false;
        }


        /// <summary>
        /// Gets the name of this item, as shown in the UI.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            // A name set on the item takes priority. Otherwise the palette's own bridge name is
            // used, if there is a palette.
            get { return HasName || Palette == null ? base.Name : Palette.NameWithBridgeToItem; }
            set
            {
                base.Name = value;
            }
        }
        
        /// <summary>
        /// Gets the palette.
        /// </summary>
        /// <value>The palette.</value>
        public IPalette Palette
	    {
	        get { return DataItem; }
	    }

        /// <summary>
        /// Gets a value indicating whether this instance is palette.
        /// </summary>
        /// <value><c>true</c> if this instance is palette; otherwise, <c>false</c>.</value>
	    public bool IsPalette
	    {
	        // An item with no palette is a label, so IsPalette and IsLabel are always opposite.
	        get { return DataItem != null; }
	    }
        /// <summary>
        /// Gets a value indicating whether this instance is label.
        /// </summary>
        /// <value><c>true</c> if this instance is label; otherwise, <c>false</c>.</value>
	    public bool IsLabel
	    {
	        get { return DataItem == null; }
	    }

		#region Library tree item (IItem)

		public bool IsEditingName
		{
			get { return _isEditingName; }
			set
			{
				_isEditingName = value;
				NotifyPropertyChanged("IsEditingName");
			}
		}

		public string DetailedName
		{
			get { return Name; }
		}

		public string ToolTip
		{
			get { return DetailedName; }
		}

		// A label (no palette) and a palette the user may not change cannot be renamed or moved.
		public bool IsReadOnly
		{
			get { return !(DataItem is Palette palette) || palette.IsReadOnly; }
		}

		public BitmapImage Icon { get; set; }

		public bool DisplaysIcon
		{
			get { return true; }
		}

		public bool IsContainer
		{
			get { return false; }
		}

		// The tree is saved with the user state: a palette node keeps its palette's object id and,
		// read back after the palettes are loaded, finds that palette (null when it is gone).
		protected PaletteItem(SerializationInfo info, StreamingContext context)
			: this(FindLoadedPalette(info.GetString(PaletteObjectIdKey)))
		{
		}

		private static Palette FindLoadedPalette(string objectId)
		{
			var paletteDictionary = InjectionContainerHolder.GetInstance<IPaletteDictionary>();
			return paletteDictionary.ContainsPalette(objectId) ? paletteDictionary[objectId] : null;
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue(PaletteObjectIdKey, DataItem == null ? null : DataItem.ObjectId);
		}

		object ICloneable.Clone()
		{
			return Clone();
		}

		public virtual PaletteItem Clone()
		{
			return new PaletteItem(DataItem, _delegateHelper) { IsSelected = IsSelected };
		}

		#endregion
	}
}
