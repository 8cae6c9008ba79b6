using System;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Base model for options with typed get, set, load and save.
    /// </summary>
    public interface IBaseOptionsModel
    {
        /// <summary>
        /// Raised after options are loaded.
        /// </summary>
        event Action OptionsLoaded;
        /// <summary>
        /// Raised after options are saved.
        /// </summary>
        event Action OptionsSaved;

        /// <summary>
        /// Get generic option value or default if it is not set.
        /// </summary>
        T GetValue<T>(OptionItem<T> optionItem);
        /// <summary>
        /// Value-type form of GetValue that never returns null.
        /// </summary>
        T GetNonNullableValue<T>(OptionItem<T> optionItem) where T : struct;

        /// <summary>
        /// Set generic option value.
        /// </summary>
        void SetValue<T>(OptionItem<T> optionItem, T value);

        /// <summary>
        /// True if the option has a value stored.
        /// </summary>
        bool HasValueFor<T>(OptionItem<T> optionItem);

        /// <summary>
        /// Removes the option; returns false if it had no value.
        /// </summary>
        bool RemoveOption<T>(OptionItem<T> optionItem);

        /// <summary>
        /// Reads options from persistent storage.
        /// </summary>
        void Load();

        /// <summary>
        /// Writes options to persistent storage.
        /// </summary>
        void Save();
    }
}
