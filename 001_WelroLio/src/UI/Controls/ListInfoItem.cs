/*
 * Display items for list controls: a base with text, flags and an image, and subclasses that add a
 * typed Value or a key/value pair.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;

namespace WelroLio.UI.Controls
{
  public abstract class ListInfoItemBase
  {
    private Brush _descriptionColor;

    /// <summary>
    /// Items start enabled; only the key/value constructor turns this off.
    /// </summary>
    protected ListInfoItemBase()
    {
      IsEnabled = true;
    }

    public virtual string Name { get; set; }

    public override string ToString()
    {
      return Name;
    }

    public string Description { get; set; }

    public string ToolTip { get; set; }

    public bool IsEnabled { get; set; }

    public bool IsChecked { get; set; }

    public bool IsWarning { get; set; }

    public ImageSource Image { get; set; }

    public bool IsHeader { get; set; }

    public bool IsPlaceholder { get; set; }

    public Brush DescriptionColor
    {
      // Falls back to gray on first read and again after null is assigned.
      get { return _descriptionColor ?? (_descriptionColor = Brushes.Gray); }
      set { _descriptionColor = value; }
    }

    public bool HasDescription
    {
      // False for both null and an empty string.
      get { return !String.IsNullOrEmpty(Description); }
    }
  }

  public class GenericListInfoItem : ListInfoItemBase
  {
  }

  public class ListInfoItem<T> : ListInfoItemBase
  {
    public ListInfoItem()
    {
    }

    public ListInfoItem(T value)
    {
      Value = value;
    }

    public T Value { get; set; }
  }

  public class KeyValueListInfoItem : ListInfoItem<string>
  {
    public KeyValueListInfoItem(string key, string value)
    {
      Key = key;
      Value = value;
      // Key/value rows start disabled, while the parameterless constructor keeps the base default
      // of enabled.
      IsEnabled = false;
    }

    public KeyValueListInfoItem()
    {
    }
    
    /// <summary>
    /// Key is another name for Name, so setting one changes the other.
    /// </summary>
    public string Key { get { return Name; } set { Name = value; } }
    public override string ToString()
    {
      // For example, key "Size" and value "12" give "Size: 12".
      return String.Format("{0}: {1}", Name, Value);
    }
  }
}
