/*
 * A named, identified item that can be marked unavailable or as a separator; new items start
 * available and not as separators.
 */
using System;

namespace WelroLio.Core.ColorObjects
{
    [Serializable]
    public class GenericNamedItem : NamedIdentifiedObjectBase, INamedAvailableItem
    {
        public GenericNamedItem()
        {
            IsAvailable = true;
        }

        public bool IsAvailable { get; set; }

        public bool IsSeparator { get; set; }

    }
}
