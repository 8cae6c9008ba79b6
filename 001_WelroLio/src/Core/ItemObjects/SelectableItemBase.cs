/*
 * Holds a data item plus selection state for list-style pickers, with a separator flag and an
 * abstract display name that ToString returns. Every accepted selection change raises
 * PropertyChanged for IsSelected, then the SelectionChanged event through the delegate helper,
 * then the OnSelectionChanged hook. This happens in that order even when the value did not change.
 */
namespace WelroLio.Core.ItemObjects
{
  using System;

  using WelroLio.UI.Core;
  using ColorObjects;
  using Utility;
  using WelroLio.UI.Views;

    /// <summary>
    /// Intended to be used to build a list of items where one can be selected.
    /// A separator item is also supported.
    /// </summary>
    /// <typeparam name="T">The data type to store.</typeparam>
    public abstract class SelectableItemBase<T> : NotifyPropertyChangedBase, ISelectableItem<T>, ISeparatableItem where T : class
    {
        #region Constants and Fields

        private event Action<ISelectable> _selectionChanged;

        protected readonly IDelegateHelper _delegateHelper;

        private bool _isSelected;

        #endregion

        #region Constructors and Destructors

        protected SelectableItemBase(T dataItem, IDelegateHelper delegateHelper)
        {
            DataItem = dataItem;
            _delegateHelper = delegateHelper;
            // Defaults to true, so a plain IsSelected = false unselects until a subclass or caller
            // turns the flag off.
            CanBeUnselectedViaProperty = true;
        }

        #endregion

        #region Public Events

        public event Action<ISelectable> SelectionChanged
        {
            add { _selectionChanged += value; }
            remove { _selectionChanged -= value; }
        }

        #endregion

        #region ISelectableItem<T> Members

        public T DataItem { get; protected set; }

        public abstract string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }

        public bool IsSeparator { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetIsSelected(value, true); }
        }

        /// <summary>
        /// When CanBeUnselectedViaProperty is false, setting IsSelected to false is ignored and
        /// only Unselect clears the selection; selecting is always allowed. Example: with the flag
        /// false, IsSelected = false leaves a selected item selected, while Unselect() clears it.
        /// </summary>
        private void SetIsSelected(bool value, bool viaProperty)
        {
            if (!CanBeUnselectedViaProperty && !value)
            {
                if (viaProperty)
                {
                    // ignore: only an explicit unselect is allowed to unselect us
                    return;
                }
            }

            _isSelected = value;
            NotifyPropertyChanged("IsSelected");
            _delegateHelper.Invoke(_selectionChanged, this);

            OnSelectionChanged();
        }

        protected virtual void OnSelectionChanged()
        {
        }

        public bool CanBeUnselectedViaProperty { get; set; }

        public void Unselect()
        {
            SetIsSelected(false, false);
        }

        #endregion
    }
}
