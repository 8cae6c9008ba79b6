/*
 * A plain tree item holding a name, a type tag and an icon. It always reports itself read-only and
 * not a container, and it raises PropertyChanged only when IsSelected is set. DetailedName and
 * ToolTip both echo Name, and Clone copies only the name and selection state.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Media.Imaging;

namespace WelroLio.Core.ItemObjects
{
    public class SimpleItem : IItem, INotifyPropertyChanged, ISerializable, ICloneable
    {
        #region Fields
        private string _name; // The item name
        private bool _isSelected;
        /// <summary>
        /// Keeps the subscriber list out of serialization; the custom event accessors below store
        /// handlers in this field.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler _propertyChangedEventHandler;
        #endregion Fields

        public string Name
        {
            get { return _name; }
            // Setting Name raises no PropertyChanged, unlike IsSelected, so views bound to Name
            // are not told of the change.
            set { _name = value; }
        }

        public bool IsEditingName { get; set; }

        public string DetailedName { get { return Name; } }

        public string ToolTip { get { return DetailedName; } }

        public override string ToString()
        {
            return Name;
        }

        public SimpleItemTypes SimpleItemType { get; set; }

        public BitmapImage Icon { get; set; }

        public bool DisplaysIcon
        {
            get { return true; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set 
            { 
                _isSelected = value;
                // Raised on every assignment, even when the value is unchanged.
                NotifyChanged("IsSelected");
            }
        }

        public bool IsContainer
        {
            get { return false; }
        }

        #region Serialization
        /// <summary>
        /// Any attempt to serialize a SimpleItem ends here with an exception, so SimpleItems cannot
        /// be part of a serialized object graph.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            throw new NotImplementedException("No reason to implement serialization for simple items.");
        }
        #endregion Serialization

        #region ICloneable
        object ICloneable.Clone()
        {
            // The untyped interface Clone forwards to the virtual typed Clone, so an override in a
            // subclass is used either way.
            return Clone();
        }

        public virtual SimpleItem Clone()
        {
            // Copies only the name and selection state; SimpleItemType, Icon, IsEditingName and
            // subscribers stay at their defaults in the copy.
            var si = new SimpleItem {_name = Name, _isSelected = IsSelected};
            return si;
        }
        #endregion ICloneable

        #region NotifyChanged
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _propertyChangedEventHandler += value; }
            remove { _propertyChangedEventHandler -= value; }
        }

        protected void NotifyChanged(string propertyName)
        {
            // Copying to a local keeps the null check and the invocation on the same delegate if
            // the last subscriber detaches in between.
            var handler = _propertyChangedEventHandler;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion NotifyChanged
    }
}
