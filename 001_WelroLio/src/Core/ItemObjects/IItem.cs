/*
 * Base contract for items: an editable name, a detailed name, a tooltip, read-only and selection
 * state, an icon and whether it is shown, and whether the item is a container. Items are cloneable
 * and serializable and raise property changes.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Media.Imaging;
using WelroLio.Core.ItemObjects;

namespace WelroLio.Core.ItemObjects
{
    public interface IItem : ICloneable, INotifyPropertyChanged, ISerializable
    {
        string Name { get; set; }
        bool IsEditingName { get; set; }
        string DetailedName { get; }
        string ToolTip { get; }
        bool IsReadOnly { get; }

        bool IsSelected { get; set; }
        BitmapImage Icon { get; set; }
        bool DisplaysIcon { get; }
        bool IsContainer { get; }
    }
}
