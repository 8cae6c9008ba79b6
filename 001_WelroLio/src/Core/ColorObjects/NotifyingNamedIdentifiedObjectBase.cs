/*
 * Lets subscribers veto a rename: the Name setter asks NameChangeRequested first, stores the value
 * only if it is allowed, then raises NameChanged.
 */
using System;

namespace WelroLio.Core.ColorObjects
{
    public abstract class NotifyingNamedIdentifiedObjectBase : NamedIdentifiedObjectBase, INotifyingNamedIdentifiedObjectBase
    {
        public event NameChangeRequestedDelegate NameChangeRequested;
        public event Action NameChanged;

        /// <summary>
        /// Holds the name in this class's own field instead of in the base class's storage.
        /// </summary>
        private string _name;
        public override string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // A denial throws ArgumentException before _name changes. With several
                // subscribers, only the last handler's return value and message count, as with any
                // multicast delegate.
                FireNameChangeRequested(value);
                _name = value;
                FireNameChanged();
            }
        }

        private void FireNameChangeRequested(string newName)
        {
            var onNameChanged = NameChangeRequested;
            if (onNameChanged != null)
            {
                string messageIfDenied;
                if (!onNameChanged(newName, out messageIfDenied))
                {
                    throw new ArgumentException(messageIfDenied);
                }
            }
        }

        private void FireNameChanged()
        {
            var onNameChanged = NameChanged;
            if (onNameChanged != null) onNameChanged();
        }
    }
}
