/*
 * Base for change notification whose handler field is excluded from serialization and is protected
 * so derived classes can check for listeners. NotifyPropertyChanged copies the delegate before its
 * null check, so an unsubscribe between the check and the call cannot leave it calling null.
 */
using System;
using System.ComponentModel;

namespace WelroLio.Core.ColorObjects
{
	[Serializable]
	public abstract class NotifyPropertyChangedBase : INotifyPropertyChanged
	{
        // property change listeners (not serializable)
        [field: NonSerialized]
		protected PropertyChangedEventHandler _propertyChangedEventHandler;
		public event PropertyChangedEventHandler PropertyChanged
		{
			add { _propertyChangedEventHandler += value; }
			remove { _propertyChangedEventHandler -= value; }
		}

		protected bool HasPropertyChangedListeners
		{
			get { return (_propertyChangedEventHandler != null); }
		}

		protected void NotifyPropertyChanged(string propertyName)
		{
			var handler = _propertyChangedEventHandler;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
