/*
 * Gives each derived object a fresh id from IdGenerator when it is constructed, which
 * GenerateObjectId can later replace, and makes ToString return Name, which is null when unset.
 */
using System;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ColorObjects
{
    [Serializable]
    public abstract class NamedIdentifiedObjectBase : INamedIdentifiedItem
    {
        protected NamedIdentifiedObjectBase()
        {
            GenerateObjectId();
        }

        public virtual string ObjectId { get; set; }

        public void GenerateObjectId()
        {
            ObjectId = IdGenerator.GenerateNewId();
        }

        public virtual string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
