using System;

namespace WelroLio.Core.ColorObjects
{
    /// <summary>
    /// Delegate for functions that are called when the name of a model is requested to change.
    /// </summary>
    /// <param name="newName">Name to change to.</param>
    /// <param name="errorMessage">Out parameter populated with error message if new name is not accepted.</param>
    /// <returns>True if name change should proceed, otherwise false.</returns>
    public delegate bool NameChangeRequestedDelegate(string newName, out string errorMessage);

    /// <summary>
    /// Interface for an identified model object that has a name and raises events when
    /// name changes.
    /// </summary>
    public interface INotifyingNamedIdentifiedObjectBase : INamedIdentifiedItem
    {
        /// <summary>
        /// Event raised when name of item is changed.
        /// </summary>
        event NameChangeRequestedDelegate NameChangeRequested;

        /// <summary>
        /// Event raised when name has been changed.
        /// </summary>
        event Action NameChanged;
    }
}
