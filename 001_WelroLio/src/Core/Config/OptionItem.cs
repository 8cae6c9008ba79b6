namespace WelroLio.Core.Config
{
    /// <summary>
    /// An option instance of save setting value that is stored as a string in application settings.
    /// </summary>
    /// <typeparam name="T">Type of option instance.</typeparam>
    [IsImmutable]
    public class OptionItem<T>
    {
        ///<summary>
        /// Constructor
        ///</summary>
        ///<param name="key">The settings key (aka config property name) to use for this instance.</param>
        ///<param name="defaultValue">The instance to return if the setting is not found, or the saved setting cannot be converted back to its original type.</param>
        ///<param name="triggersImmediateSave">Whether to save the setting on BridgeSettings.Save just be default (false), or on every instance save (true).</param>
        ///<param name="shouldStoreInCommonLocation">Whether this option should be stored in a common location, on the system, or in the user location (default).</param>
        public OptionItem(string key, T defaultValue = default(T),bool triggersImmediateSave = false, bool shouldStoreInCommonLocation = false)
        {
            // All properties have private setters and are set only here, in line with IsImmutable.
            Key = key;
            DefaultValue = defaultValue;
            TriggersImmediateSave = triggersImmediateSave;
            ShouldStoreInCommonLocation = shouldStoreInCommonLocation;
        }

        ///<summary>
        ///The unique identifier of the option instance (and the config property name of the settings file.
        ///</summary>
        public string Key { get; private set; }

        ///<summary>
        ///The instance to use if no instance is found, or the saved setting cannot be converted back to its original type.
        ///</summary>
        public T DefaultValue { get; private set; }

        ///<summary>
        /// Whether saving should be handled by the Option Item itself.
        ///</summary>
        public bool TriggersImmediateSave { get; private set; }

        /// <summary>
        /// Whether this option should be stored in a common location, on the system, or in the user location (default).
        /// </summary>
        public bool ShouldStoreInCommonLocation { get; private set; }

        /// <summary>
        /// Gets the string representation of the Option Item, which is the Key.
        /// </summary>
        public override string ToString()
        {
            // Returning the key lets an OptionItem be used directly where a settings name string
            // is expected, such as in format strings.
            return Key;
        }
    }
}
