/*
 * Base for objects that report property changes through INotifyPropertyChanged, keeping
 * subscribers in a protected field that derived classes can inspect.
 */
namespace WelroLio.UI.Core
{
  using System;
  using System.ComponentModel;

  using JetBrains.Annotations;

    [Serializable]
    public abstract class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        #region Constants and Fields

        /// <summary>
        /// Not serialized, so subscribers are not carried along when the object is serialized.
        /// </summary>
        [NonSerialized]
        protected PropertyChangedEventHandler _propertyChangedEventHandler;

        #endregion

        #region Public Events

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _propertyChangedEventHandler += value; }
            remove { _propertyChangedEventHandler -= value; }
        }

        #endregion

        #region Properties

        protected bool HasPropertyChangedListeners => (_propertyChangedEventHandler != null);

        #endregion

        #region Methods

        [NotifyPropertyChangedInvocator]
        protected void NotifyPropertyChanged(string propertyName)
        {
            // Copying first means a subscriber removed on another thread between the null check
            // and the call cannot cause a null reference.
            var temp = _propertyChangedEventHandler;
            temp?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
