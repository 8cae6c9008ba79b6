/*
 * Tree node that holds child items and supports searching, sorting, cloning and serialization.
 * Each node keeps two child lists, a normal one and a filtered one, plus a matching pair of
 * expanded flags. UseFilteredItems switches which list Items returns and which flag IsExpanded
 * reads and writes, and raises change notices for every property that depends on it. The search
 * helpers walk Items depth first and match by reference, so in filtered mode they only see the
 * filtered tree. Serialization stores only the unfiltered children and state; the children are
 * restored in an OnDeserialized callback from the SerializationInfo kept by the deserialization
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Media.Imaging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ItemObjects
{
    [Serializable]
    public class ContainerItem : IItem, INotifyPropertyChanged, ISerializable, ICloneable
    {
        private const string NameKey = "Name";
        private const string IsExpandedKey = "IsExpanded";
        private const string IsExpandableKey = "IsExpandable";
        private const string ContainerTypeKey = "ContainerType";

        private string _name;

        [NonSerialized]
        private bool _isEditingName;

        private string _toolTip;
        private bool _isSelected;
        private bool _isExpandable;
        private bool _isExpanded;

        private ObservableCollection<IItem> _items;

        /// <summary>
        /// Separate expanded flag used while UseFilteredItems is true, so expanding nodes during
        /// filtering leaves the normal expanded state untouched. Only the public constructor sets
        /// it to true; an instance built by the deserialization constructor starts with it false.
        /// </summary>
        [NonSerialized]
        private bool _isExpandedForFiltering;

        [NonSerialized]
        private bool _useFilteredItems;

        /// <summary>
        /// Created lazily by GetItems(true) and never written by GetObjectData, so filtered results
        /// exist only in memory.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<IItem> _filteredItems;

        [NonSerialized]
        private ContainerItemPreviewModes _itemPreviewMode;

        /// <summary>
        /// Backing delegate for the explicitly implemented PropertyChanged event; NotifyChanged
        /// invokes it directly.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler _propertyChangedEventHandler;

        /// <summary>
        /// New containers start as expandable, expanded folders in both the normal and the
        /// filtering state.
        /// </summary>
        public ContainerItem()
        {
            ContainerType = ContainerTypes.Folder;
            IsExpandable = true;
            IsExpanded = true;
            _isExpandedForFiltering = true;
        }

        #region IItem Members

        public virtual string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                NotifyChanged(NameKey);
            }
        }

        public bool IsEditingName
        {
            get { return _isEditingName; }
            set
            {
                _isEditingName = value;
                NotifyChanged("IsEditingName");
            }
        }

        public string DetailedName
        {
            get { return Name; }
        }

        /// <summary>
        /// Falls back to DetailedName, which is Name, when no tooltip was set; setting it back to
        /// null restores that fallback.
        /// </summary>
        public string ToolTip
        {
            get
            {
                if (_toolTip != null)
                {
                    return _toolTip;
                }

                //Added to make it easier to identify a clicked container item
                return DetailedName;
            }
            set { _toolTip = value; }
        }

        public override string ToString()
        {
            return !string.IsNullOrEmpty(Name) ? Name : base.ToString();
        }

        public ContainerTypes ContainerType { get; set; }

        public BitmapImage Icon { get; set; }

        public bool DisplaysIcon
        {
            get { return (ContainerType != ContainerTypes.Root); }
        }

        /// <summary>
        /// The &amp;&amp; binds tighter than ||, so any container type other than Folder or
        /// BridgeFolder is read-only, and every container is read-only while showing filtered
        /// items.
        /// </summary>
        public bool IsReadOnly
        {
            get { return (ContainerType != ContainerTypes.Folder) && (ContainerType != ContainerTypes.BridgeFolder) || UseFilteredItems; }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                NotifyChanged("IsSelected");
            }
        }

        public bool IsContainer
        {
            get { return true; }
        }

        /// <summary>
        /// Turning expandability off also collapses the node through IsExpanded, which changes
        /// whichever flag is active at the time; turning it back on does not re-expand. This setter
        /// raises no change notice of its own.
        /// </summary>
        public bool IsExpandable
        {
            get { return _isExpandable; }
            set
            {
                _isExpandable = value;
                if (!IsExpandable)
                {
                    IsExpanded = false;
                }
            }
        }

        /// <summary>
        /// Reads and writes the filtering flag while UseFilteredItems is true and the normal flag
        /// otherwise; both paths raise the IsExpanded notice.
        /// </summary>
        public bool IsExpanded
        {
            get { return !UseFilteredItems ? _isExpanded : _isExpandedForFiltering; }
            set
            {
                if (UseFilteredItems)
                {
                    _isExpandedForFiltering = value;
                }
                else
                {
                    _isExpanded = value;
                }
                NotifyChanged(IsExpandedKey);
            }
        }

        public virtual ObservableCollection<IItem> Items
        {
            get { return GetItems(UseFilteredItems); }
        }

        /// <summary>
        /// Null for a non-expandable container even when it has children; Items still returns them.
        /// </summary>
        public ObservableCollection<IItem> ExpandableItems
        {
            get
            {
                if (!IsExpandable)
                {
                    return null;
                }
                return Items;
            }
        }

        public bool UseFilteredItems
        {
            get
            {
                return _useFilteredItems;
            }

            // Also raises notices for IsExpanded, Items and ExpandableItems, because all three
            // read this flag.
            set
            {
                _useFilteredItems = value;
                NotifyChanged("UseFilteredItems");
                NotifyChanged(IsExpandedKey);
                NotifyChanged("Items");
                NotifyChanged("ExpandableItems");
            }
        }

        public virtual ObservableCollection<IItem> FilteredItems
        {
            get { return GetItems(true); }
        }

        public virtual ObservableCollection<IItem> GetItems(bool useFilteredItems)
        {
            // Lazily creates whichever list is asked for on first access, so the result is never
            // null; callers that add to it modify the container's own list.
            return useFilteredItems ? _filteredItems ?? (_filteredItems = new ObservableCollection<IItem>()) : _items ?? (_items = new ObservableCollection<IItem>());
        }

        /// <summary>
        /// Sorts both lists in place, skipping either one not yet created; the fields are used
        /// directly so that no empty list is created just to be sorted.
        /// </summary>
        public void SortItemsByName()
        {
            SortItemCollection(_items);
            SortItemCollection(_filteredItems);
        }

        private static void SortItemCollection(IList<IItem> itemCollection)
        {
            if (itemCollection == null)
            {
                return;
            }

            var sortedItems = itemCollection.ToList();
            // The two-argument string.Compare is culture-sensitive and sorts a null Name first;
            // List.Sort is not stable, so items with equal names may swap order.
            sortedItems.Sort((x, y) => string.Compare(x.Name, y.Name));
            // Clearing and refilling the same collection keeps its identity, so anyone holding the
            // list reference or subscribed to its changes sees the new order.
            itemCollection.Clear();
            itemCollection.AddRange(sortedItems);
        }

        public ContainerItemPreviewModes ItemPreviewMode
        {
            get { return _itemPreviewMode; }
            set { _itemPreviewMode = value;}
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _propertyChangedEventHandler += value; }
            remove { _propertyChangedEventHandler -= value; }
        }

        protected void NotifyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a subscriber removed on another thread
            // between the null check and the call cannot cause a null reference.
            var action = _propertyChangedEventHandler;
            if (action != null)
            {
                action(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Runs instead of the public constructor during deserialization. IsExpanded is restored
        /// before IsExpandable, so a stored IsExpandable of false collapses the node whatever the
        /// stored expanded flag was. Children are not read here; the info is kept in _info for
        /// OnDeserializationComplete.
        /// </summary>
        protected ContainerItem(SerializationInfo info, StreamingContext context)
        {
            Name = info.GetString(NameKey);
            IsExpanded = info.GetBoolean(IsExpandedKey);
            IsExpandable = info.GetBoolean(IsExpandableKey);
            ContainerType = (ContainerTypes)info.GetValue(ContainerTypeKey, typeof(ContainerTypes));

            _info = info;
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(NameKey, Name);
            // Writes the unfiltered expanded flag and, below, the unfiltered children, so filtered
            // state never reaches the stream.
            info.AddValue(IsExpandedKey, _isExpanded);
            info.AddValue(IsExpandableKey, IsExpandable);
            info.AddValue(ContainerTypeKey, ContainerType);
            info.AddValue("Items", GetItems(false).ToArray());
        }

        [OnDeserialized]
        private void OnDeserializationComplete(StreamingContext context)
        {
            // The items are read after deserialization completes, when the child objects are fully
            // built. They are appended to the normal list, since UseFilteredItems is false on a
            // freshly deserialized instance.
            var deserializedItems = (IItem[])_info.GetValue("Items", typeof(IItem[]));
            Items.AddRange(deserializedItems);
        }

        private readonly SerializationInfo _info;

        #endregion

        #region Cloneable

        object ICloneable.Clone()
        {
            return Clone();
        }

        public ContainerItem Clone()
        {
            return Clone(true);
        }

        /// <summary>
        /// Copies name, icon, expandable flag, selection and the current mode's expanded value into
        /// a new container; ContainerType and the tooltip keep the new instance's defaults. With
        /// cloneWithItems, each unfiltered child is cloned through its own Clone and added to the
        /// copy's normal list; filtered items are not copied.
        /// </summary>
        public ContainerItem Clone(bool cloneWithItems)
        {
            var cloneContainer = new ContainerItem
                                     {
                                         _name = Name,
                                         Icon = Icon,
                                         _isExpandable = IsExpandable,
                                         _isExpanded = IsExpanded,
                                         _isSelected = IsSelected
                                     };

            if (cloneWithItems)
            {
                var cloneItems = GetItems(false);
                foreach (var item in cloneItems)
                {
                    cloneContainer.Items.Add((IItem)item.Clone());
                }
            }

            return cloneContainer;
        }

        #endregion

        /// <summary>
        /// Works like the one-argument search, except that when this container is itself the item
        /// and no parent is found, it returns itself; FindFirstContainerFromItem relies on this.
        /// </summary>
        public virtual ContainerItem FindParentContainer(IItem itemToFind, bool findOneself)
        {
            var container = FindParentContainer(itemToFind);

            // if we're supposed to find ourself,
            // and we don't have a parent container,
            // and we are the itemToFind,
            // set us as the returned container
            if ((container == null) && findOneself && ReferenceEquals(this, itemToFind))
            {
                container = this;
            }

            return container;
        }

        public virtual ContainerItem FindParentContainer(IItem itemToFind)
        {
            return FindParentContainer(this, itemToFind);
        }

        /// <summary>
        /// Depth-first search through Items that returns the direct parent of itemToFind, matched
        /// by reference. For a tree root → A → x, root's loop sees that A is not x, recurses into
        /// A, finds x there and returns A. Returns null when the item is absent; the starting
        /// container is never returned as its own parent.
        /// </summary>
        public static ContainerItem FindParentContainer(ContainerItem container, IItem itemToFind)
        {
            for (int j = 0; j < container.Items.Count; j++)
            {
                IItem itemInCollection = container.Items[j];
                if (ReferenceEquals(itemInCollection, itemToFind))
                {
                    return container;
                }

                var childContainer = itemInCollection as ContainerItem;
                if (childContainer != null)
                {
                    // This is the container within which there was a match
                    var result = FindParentContainer(childContainer, itemToFind);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }

            return null;
        }

        public virtual bool ContainsItem(IItem itemToFind)
        {
            return ContainsItem(this, itemToFind);
        }

        /// <summary>
        /// True when the container or any nested container, at any depth, holds the item; a
        /// container does not count as containing itself.
        /// </summary>
        public static bool ContainsItem(ContainerItem container, IItem itemToFind)
        {
            var parentContainer = container.FindParentContainer(itemToFind);
            return parentContainer != null;
        }

        public virtual ContainerItem FindFirstContainerFromItem(IItem item)
        {
            return FindFirstContainerFromItem(item, true);
        }

        /// <summary>
        /// If the item is a container found in the tree, or this container itself, that container
        /// is returned; otherwise the item's parent is returned. When the item is not found, the
        /// result is this container if returnDefaultContainer is true, else null. For example, a
        /// palette item inside folder A gives A, and folder A itself also gives A.
        /// </summary>
        public virtual ContainerItem FindFirstContainerFromItem(IItem item, bool returnDefaultContainer)
        {
            var currentContainer = this;

            var parentContainer = currentContainer.FindParentContainer(item, true);
            var foundContainer = parentContainer;
            bool foundCorrectContainer = (parentContainer != null);

            var container = item as ContainerItem;
            if (container != null)
            {
                foundContainer = container;
            }

            if (foundCorrectContainer)
            {
                return foundContainer;
            }

            return returnDefaultContainer ? currentContainer : null;
        }

        /// <summary>
        /// Picks a neighbour to select once itemToBeRemoved is gone, working on a copy so Items is
        /// unchanged. With a single child, the container itself is returned. Otherwise the loop
        /// removes the current index from the copy, steps back when that was the last slot, and
        /// stops at a PaletteItem; if Items holds no palette items, it stops at the first
        /// neighbour. For [P1, C, P2] removing P2: P2 is removed and the index steps to 1 (C, not a
        /// palette), then C is removed, the index steps to 0, and P1 is returned.
        /// </summary>
        public IItem FindNextItemToSelect(IItem itemToBeRemoved)
        {
            if (Items.Count == 1)
            {
                return this;
            }

            int indexOfItem = Items.IndexOf(itemToBeRemoved);

            var itemsList = Items.ToList();
            while (itemsList.Count > 1)
            {
                itemsList.RemoveAt(indexOfItem);
                if (indexOfItem == itemsList.Count)
                {
                    indexOfItem--;
                }

                if (itemsList[indexOfItem] is PaletteItem)
                {
                    return itemsList[indexOfItem];
                }

                bool foundPaletteItem = Items.Count(item => item is PaletteItem) > 0;
                if (!foundPaletteItem)
                {
                    return itemsList[indexOfItem];
                }
            }

            return itemsList[0];
        }

        /// <summary>
        /// Checks direct children only and returns the first container whose Name matches exactly;
        /// null when none does.
        /// </summary>
        public virtual ContainerItem FindContainerByName(string containerName)
        {
            ContainerItem foundContainerItem = null;
            foreach (var itemInCollection in Items)
            {
                if ((itemInCollection.Name == containerName) && itemInCollection.IsContainer)
                {
                    foundContainerItem = itemInCollection as ContainerItem;
                    break;
                }
            }

            return foundContainerItem;
        }

        public virtual PaletteItem FindPaletteItemByPalette(Palette palette)
        {
            return FindPaletteItemByPalette(this, palette);
        }

        /// <summary>
        /// Depth-first search for the PaletteItem whose Palette is the same object as palette; the
        /// comparison is by reference, so an equal but separate palette object is not found.
        /// </summary>
        public static PaletteItem FindPaletteItemByPalette(ContainerItem container, Palette palette)
        {
            foreach (var itemInCollection in container.Items)
            {
                var paletteItem = itemInCollection as PaletteItem;
                if (paletteItem != null)
                {
                    if (!ReferenceEquals(paletteItem.Palette, palette))
                    {
                        continue;
                    }
                    return paletteItem;
                }

                var nestedContainerItem = itemInCollection as ContainerItem;
                if (nestedContainerItem != null)
                {
                    paletteItem = FindPaletteItemByPalette(nestedContainerItem, palette);
                    if (paletteItem != null)
                    {
                        return paletteItem;
                    }
                }
            }

            return null;
        }

        public virtual bool HasPaletteItemInContainer(Palette palette)
        {
            return HasPaletteItemInContainer(this, palette);
        }

        public static bool HasPaletteItemInContainer(ContainerItem container, Palette palette)
        {
            var paletteItem = FindPaletteItemByPalette(container, palette);
            return paletteItem != null;
        }

        /// <summary>
        /// Returns the first PaletteItem in depth-first order, entering each nested container as
        /// soon as it is met, so a palette item inside an earlier folder wins over a later
        /// top-level one.
        /// </summary>
        public static PaletteItem FindFirstPaletteItem(ContainerItem container)
        {
            foreach (var itemInCollection in container.Items)
            {
                var paletteItem = itemInCollection as PaletteItem;
                if (paletteItem != null)
                {
                    return paletteItem;
                }

                var nestedContainerItem = itemInCollection as ContainerItem;
                if (nestedContainerItem != null)
                {
                    paletteItem = FindFirstPaletteItem(nestedContainerItem);
                    if (paletteItem != null)
                    {
                        return paletteItem;
                    }
                }
            }

            return null;
        }

        public PaletteItem FindFirstPaletteItem()
        {
            return FindFirstPaletteItem(this);
        }
    }
}
