/*
 * Display data for one color as built by ColorInfoItemMultiConverter: name, description, display
 * gamut flag and ordered key-value groups.
 */
using WelroLio.UI.Controls;
using System.Collections.Generic;

namespace WelroLio.UI.Core
{
    public class ColorInfoItem
    {
        private IList<ListInfoGroup<KeyValueListInfoItem>> _keyValueGroups;

        public string Name { get; set; }
        public string Description { get; set; }
        public bool HasDescription { get { return !string.IsNullOrEmpty(Description); } }
        public bool IsOutOfGamutForDisplay { get; set; }
        /// <summary>
        /// Created on first read, so the getter never returns null and callers add groups straight
        /// to it.
        /// </summary>
        public IList<ListInfoGroup<KeyValueListInfoItem>> KeyValueGroups { get { return _keyValueGroups ?? (_keyValueGroups = new List<ListInfoGroup<KeyValueListInfoItem>>()); } }
        public bool IsEnabled { get { return true; } }
    }
}
