using System.Collections.ObjectModel;

namespace WelroLio.UI.Controls
{
  /// <summary>
  /// Defines a hierarchical sources info group, of the same type as that defined in IListInfoSource.
  /// </summary>
  public class ListInfoGroup<TListInfoItem> where TListInfoItem : ListInfoItemBase
  {
    public ListInfoGroup()
    {
      // Items starts out empty, never null, but the setter can still replace it with anything.
      Items = new ObservableCollection<TListInfoItem>();
    }

    public string Name { get; set; }

    public override string ToString()
    {
      return Name;
    }

    public ObservableCollection<TListInfoItem> Items { get; set; }
  }

  public class ListInfoGroup<TListInfoItem, T> : ListInfoGroup<TListInfoItem>
    where TListInfoItem : ListInfoItem<T>
  {
  }
}
