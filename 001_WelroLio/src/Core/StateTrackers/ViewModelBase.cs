#region Using directives

using System;
using System.ComponentModel;
using System.Diagnostics;

#endregion

namespace WelroLio.Core.StateTrackers
{
    /// <summary>
    ///     This is view model class to implement the INotifyPropertyChanged interface.
    /// </summary>
    public abstract class ViewModelBase : DisposableBase, INotifyPropertyChanged
    {
        #region PropertyChanged Event

        /// <summary>
        ///     Raised when a property on this object has a new value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     Raises the PropertyChanged event if needed.
        /// </summary>
        /// <param name="propertyName">The name of the property that changed.</param>
        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            // Copying the event to a local first means a handler that unsubscribes on another
            // thread between the null check and the call cannot leave a null delegate to be
            // invoked.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises PropertyChanged once for each public instance property found by reflection, in
        /// the order reflection returns them. This includes indexers, which are reported under the
        /// name "Item".
        /// </summary>
        protected void NotifyAllPublicPropertiesChanged()
        {
            var publicProperties = GetType().FindMembers(
                System.Reflection.MemberTypes.Property,
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance,
                null, null);

            foreach (var publicProperty in publicProperties)
            {
                NotifyPropertyChanged(publicProperty.Name);
            }
        }

        #endregion

        #region Debugging constraints

        /// <summary>
        ///     Warns the developer if this object does not have
        ///     a public property with the specified name. Calls to this
        ///     method are omitted in a Release build.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        private void VerifyPropertyName(string propertyName)
        {
            // Allow indexer
            if (propertyName == "Item")
                return;

            // Verify that the property name matches a real,  
            // public, instance property on this object.
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                string msg = "Invalid property name: " + propertyName;

                // This only runs in DEBUG builds, and a name that matches no public property stops
                // the caller with an exception.
                throw new Exception(msg);
            }
        }

        #endregion
    }
}
