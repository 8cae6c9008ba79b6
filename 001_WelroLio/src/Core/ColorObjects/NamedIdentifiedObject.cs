/*
 * A sealed named object whose id and name are set exactly as given in the constructor, with no
 * validation.
 */
using System;

namespace WelroLio.Core.ColorObjects
{
    [Serializable]
    public sealed class NamedIdentifiedObject : NamedIdentifiedObjectBase
    {
        private NamedIdentifiedObject()
        {
        }

        public NamedIdentifiedObject(string objectId, string name)
        {
            ObjectId = objectId;
            Name = name;
        }
    }
}
