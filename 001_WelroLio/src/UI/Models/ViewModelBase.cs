using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using WelroLio.Core;

namespace WelroLio.UI.Models
{
    /// <summary>
    /// Base for view models that raise PropertyChanged by property name.
    /// </summary>
    public abstract class ViewModelBase : DisposableBase, IViewModelBase
    {
        #region Event Implementation

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Notification handlers for inheriting classes

        protected void NotifyPropertyChanged(string propertyName)
        {
            // The handler is copied first so an unsubscribe on another thread cannot null it
            // between the check and the call.
            var handler = PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        #endregion

        #region Debugging Aides

        /// <summary>
        ///   Warns the developer if this object does not have a public property with the specified name.
        ///   This method does not exist in a Release build.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Would be breaking change.")]
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        private void VerifyPropertyName(string propertyName)
        {
            // TSK-017580 Issue With the .NET 4.0 Tool
            if (propertyName == "Item")
            {
                // Exempts the name "Item", which the type descriptor would not find as a property,
                // from the check.
                return;
            }

            // Verify that the property name matches a real,  
            // public, instance property on this object.
            if (TypeDescriptor.GetProperties(this)[propertyName] == null) 
            {
                var msg = "Invalid property name: " + propertyName;
                throw new Exception(msg);
            }
        }

        #endregion		

        #region "Change All" notification

        /// <summary>
        /// Raises the PropertyChange event for every public property on this instance.
        /// </summary>
        protected void NotifyAllPublicPropertiesChanged()
        {
            // Names only public instance properties, including inherited ones, raising one event
            // each.
            var members = GetType().FindMembers(
                MemberTypes.Property,
                BindingFlags.Public | BindingFlags.Instance,
                null,
                null);

            foreach (var member in members)
            {
                NotifyPropertyChanged(member.Name);
            }
        }

        #endregion
    }
}
