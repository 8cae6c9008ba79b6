using System.Collections.ObjectModel;
using System.Linq;
using WelroLio.Core.ColorObjects;
using WelroLio.UI.Core;

namespace WelroLio.Core.ItemObjects
{
    /// <summary>
    /// A class that defines a group of items of the same underlying data type 
    /// that can be imported into the application, such as <see cref="IPalette"/>
    /// or <see cref="IColor"/>.
    /// </summary>
    /// <typeparam name="T">The type of the items in this type of group.</typeparam>
    /// <typeparam name="TItem">The type of the selectable items in this group.</typeparam>
    public class ItemGroup<T,TItem> : NotifyPropertyChangedBase, IItemGroup<T,TItem> where T : class,INamedIdentifiedItem where TItem:ISelectableItem<T>
    {
        private string _name;
        private bool _isEnabled;

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemGroup{T,TItem}" /> class.
        /// </summary>
        /// <param name="name">The name of this group.</param>
        public ItemGroup(string name)     : this()
        {
            Name = name;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemGroup{T,TItem}"/> class.
        /// </summary>
        public ItemGroup()
        {
            // Items is created once here and never replaced, because the setter is private. UI
            // bindings to this collection therefore stay valid.
            Items = new ObservableCollection<TItem>();
        }

        /// <summary>
        /// Gets or sets the name of the group as shown in the UI.
        /// </summary>
        /// <value>The name.</value>
        public virtual string Name
        {
            get { return _name;}
            set
            {
                _name = value;
                NotifyPropertyChanged("Name");
            }
        }


        /// <summary>
        /// A string representation of this object.
        /// </summary>
        /// <returns>This object as a string.</returns>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not this group is enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is enabled; otherwise, <c>false</c>.</value>
        public virtual bool IsEnabled
        {
            get { return _isEnabled;}
            set
            {
                _isEnabled = value;
                NotifyPropertyChanged("IsEnabled");
            }
        }


        /// <summary>
        /// Gets the items in this group.
        /// </summary>
        /// <value>The items in this group.</value>
        public ObservableCollection<TItem> Items { get; private set; }


        /// <summary>
        /// Gets the item associated with the data item.
        /// </summary>
        /// <param name="dataItem">The data item to get the item for</param>
        /// <returns>
        /// The item wrapping <paramref name="dataItem"/>, or the default value if none is found.
        /// </returns>
        public TItem GetItemFromData(T dataItem)
        {
            // Matches by reference. With a class type constraint, == compares identity, so an
            // equal but separate instance is not found, and default is returned.
            var query = from eachItem in Items where eachItem.DataItem == dataItem select eachItem;
            return query.FirstOrDefault();
        }
    }
}
