/*
 * Describes what starts a workflow run and is stored as XML, where only the trigger type and the
 * palette object id are persisted. Equality and hashing use only those two properties, so two
 * triggers for the same palette are equal even when their display names differ.
 */
using System.Xml.Serialization;

namespace WelroLio.Core.ImportExport.AppExport
{
    using WelroLio.Core.ColorObjects;

    /// <summary>
    /// What triggers a workflow to run..
    /// </summary>
    public class WorkflowRunTrigger
    {
        public WorkflowRunTrigger()
        {
        }

        /// <summary>
        /// Builds a palette trigger, and the name is only for display because it is not serialized.
        /// </summary>
        public WorkflowRunTrigger(IPalette palette)
        {
            DisplayName = palette.Name;
            TriggerType = WorkflowRunTriggerTypes.Palette;
            PaletteObjectId = palette.ObjectId;
        }

        /// <summary>
        /// Name of the trigger.
        /// </summary>
        [XmlIgnore]
        public string DisplayName { get; set; }

        /// <summary>
        /// DisplayName is not loaded from XML, so after deserialization this returns null until the
        /// name is set again.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// Type of WorkflowRunTrigger
        /// </summary>
        public WorkflowRunTriggerTypes TriggerType { get; set; }

        /// <summary>
        /// Palette object id if TriggerType is
        /// <see cref="WorkflowRunTriggerTypes.Palette"/>, otherwise null.
        /// </summary>
        public string PaletteObjectId { get; set; }

        #region Equality Methods

        public bool Equals(WorkflowRunTrigger other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return Equals(other.TriggerType, TriggerType) && Equals(other.PaletteObjectId, PaletteObjectId);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // This exact type check means an instance of a derived type never equals a
            // WorkflowRunTrigger through this overload.
            if (obj.GetType() != typeof(WorkflowRunTrigger)) return false;
            return Equals((WorkflowRunTrigger)obj);
        }

        public override int GetHashCode()
        {
            // The type hash is scaled before the XOR, and a null palette id adds 0, which matches
            // Equals treating two null ids as equal.
            return (TriggerType.GetHashCode() * 397) ^ (PaletteObjectId != null ? PaletteObjectId.GetHashCode() : 0);
        }

        /// <summary>
        /// Static object.Equals makes two nulls equal and returns false for a single null without
        /// calling the override.
        /// </summary>
        public static bool operator ==(WorkflowRunTrigger left, WorkflowRunTrigger right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(WorkflowRunTrigger left, WorkflowRunTrigger right)
        {
            return !Equals(left, right);
        }
        
        #endregion Equality Methods
    }
}
