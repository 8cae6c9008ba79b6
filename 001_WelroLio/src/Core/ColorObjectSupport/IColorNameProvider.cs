namespace WelroLio.Core.ColorObjectSupport
{
    public interface IColorNameProvider
    {
        /// <summary>
        /// The comments on Name and Category describe how each value changes with bridging, so the
        /// two must stay consistent.
        /// </summary>
        string Name { get; set; } // "Original" name if the item is bridged, "apple" if bridged to "apple" else "Sky Blue"
        bool NameHasZenviraPrefix { get; }
        string DetailedName { get; }
        string Category { get; set; } // "Unknown" (my palette) if the item is bridged, "Apple" (pmps) if bridged to "apple" else "Web Safe"
        bool ShowBridgedCategory { get; }
        string ShortName { get; }
        string Description { get; }

        string CurrentLanguageColorNote { get; }
        string BridgedValueDescription { get; }
        string BridgedValue { get; }
    }
}
