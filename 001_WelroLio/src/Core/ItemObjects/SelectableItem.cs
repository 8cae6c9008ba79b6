namespace WelroLio.Core.ItemObjects
{
  using ColorObjects;
  using Utility;
  /// <summary>
  /// Intended to be used to build a list of items where one can be selected.
  /// A separator item is also supported.
  /// </summary>
  /// <typeparam name="T">The data type to store.</typeparam>
  public class SelectableItem<T> : SelectableItemBase<T> where T : class
    {
        private string _name;

        public SelectableItem(T dataItem, IDelegateHelper delegateHelper)
            : base(dataItem, delegateHelper)
        {
        }

        #region Properties

        /// <summary>
        /// An explicitly set name wins over the data item's name. Setting null falls back to the
        /// data item's name, which is null when the item is not an INamedIdentifiedItem.
        /// </summary>
        public override string Name
        {
            get
            {
                if (_name != null)
                {
                    return _name;
                }

                var namedIdentifiedItem = DataItem as INamedIdentifiedItem;
                return namedIdentifiedItem?.Name;
            }

            set { _name = value; }
        }

        #endregion

        #region Protected Properties

        protected bool HasName => (_name != null);

        #endregion
    }
}
