namespace WelroLio.UI.Views
{
    /// <summary>
    /// Provides the ability for the list box control binding to "convert" this item into a separator.
    /// If the method property getter returns true, the list box control should render a horizontal bar instead.
    ///
    /// Note that there is no easy way to limit this to specific items hence the object will appear in
    /// all it's kind (e.g. there can be no seperator after the first ListBoxItem, but all ListBoxItems
    /// after will be rendered the same.
    /// 
    /// This must be a first-level interface as WPF requires any class in a HierarchicalDataTemplate class
    /// to implement a first-level interface, and not an interface extending another one.
    /// </summary>
    public interface ISeparatableItem
    {
        /// <summary>
        /// True makes the list render this item as a separator bar instead of content.
        /// </summary>
        bool IsSeparator { get; }
    }
}
