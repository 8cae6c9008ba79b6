/*
 * Describes one workflow step as a plugin identifier plus a list of key/value options, and the
 * option type that holds each value. Setting the identifier raises a change event, but only when
 * the new value differs. Options are found by exact key match. Cloning an option gives it its own
 * list of allowed values while the value objects themselves stay shared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ImportExport.AppExport
{
    public class WorkflowStep
    {
        public event Action PluginUniqueIdChanged;

        private string _pluginUniqueId;

        public string PluginUniqueId
        {
            get { return _pluginUniqueId; }
            set
            {
                // Equal values return early, so listeners only hear of real changes.
                if (_pluginUniqueId == value)
                {
                    return;
                }

                _pluginUniqueId = value;
                // The handler is copied to a local first, so a listener unsubscribing between the
                // null check and the call cannot leave a null delegate to invoke.
                var handler = PluginUniqueIdChanged;
                if (handler != null)
                {
                    handler();
                }
            }
        }

        public override string ToString()
        {
            return this.PluginUniqueId;
        }

        public bool ShouldIgnoreFailures { get; set; }

        private List<WorkflowStepOption> _options;

        public List<WorkflowStepOption> Options
        {
            get { return _options ?? (_options = new List<WorkflowStepOption>()); }
        }

        public bool HasOptions
        {
            get { return _options != null && _options.Count > 0; }
        }

        /// <summary>
        /// Returns the first option whose Key equals optionKey by ordinal string comparison, or
        /// null if none does. Reading Options here creates the list if it was absent.
        /// </summary>
        public WorkflowStepOption GetOptionByKey(string optionKey)
        {
            var foundOption = Options.FirstOrDefault(x => x.Key == optionKey);

            return foundOption;
        }

        public bool HasOptionWithKey(string optionKey)
        {
            return GetOptionByKey(optionKey) != null;
        }
    }

    [Serializable]
    public class WorkflowStepOption : ICloneable
    {
        /// <summary>
        /// Only Key and Value are written to XML; the display text, option type and allowed values
        /// are all marked ignored.
        /// </summary>
        public string Key { get; set; }

        [XmlIgnore]
        public string DisplayName { get; set; }

        [XmlIgnore]
        public string DisplayDescription { get; set; }

        private string _value;

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public override string ToString()
        {
            return string.Format("{0}: {1}", Key, Value);
        }

        [XmlIgnore]
        public WorkflowStepOptionTypes OptionType { get; set; }

        [XmlIgnore]
        public IList<WorkflowStepListOption> OptionValues { get; set; }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public WorkflowStepOption Clone()
        {
            // MemberwiseClone copies fields shallowly, so the clone would share the same
            // OptionValues list. A new list is built below so adding to or removing from the
            // clone's list leaves the original untouched, though the items are still shared.
            var newObj = (WorkflowStepOption)this.MemberwiseClone();
            if (this.OptionValues != null)
            {
                newObj.OptionValues = new List<WorkflowStepListOption>();
                newObj.OptionValues.AddRange(this.OptionValues);
            }

            return newObj;
        }
    }
}
