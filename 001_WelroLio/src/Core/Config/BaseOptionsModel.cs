namespace WelroLio.Core.Config
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Serialization;

    using WelroLio.Core.Utility;

    /// <summary>
    /// Base class for encapsulating options for any funtionality.
    /// </summary>
    /// <remarks>
    /// The primary purpose for the model is to handle the custom logic of getting/setting/removing with 
    /// the format in which options are set.
    /// </remarks>
    public abstract class BaseOptionsModel : IBaseOptionsModel
    {
        // Lock for guarding all options stuff.
        private readonly object _lockObject = new object();

        // Dependencies
        private readonly IFileUtility _fileUtility;
        protected readonly IDelegateHelper _delegateHelper;
        private readonly ILogger _logger;

        // Member Variables
        private readonly string _optionsFilePath;
        private readonly OptionsData _data;
        private readonly XmlSerializer _serializer;

        /// <summary>
        /// Fired after the options have been loaded.
        /// </summary>
        /// <remarks>This is fired on a different thread.</remarks>
        public event Action OptionsLoaded;

        /// <summary>
        /// Fired after the options have been saved.
        /// </summary>
        /// <remarks>This is fired on a different thread.</remarks>
        public event Action OptionsSaved;

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <remarks>Do not call any virtual method in the constructor as the object itself is unviable.</remarks>
        /// <param name="fileUtility">File utility.</param>
        /// <param name="delegateHelper">Thread helper.</param>
        /// <param name="logger">Logger.</param>
        /// <param name="optionsFilePath">File path to persist options.</param>
        /// <param name="extraSerializationTypes">Any extra types that need to be serialized by the XmlSerializer.</param>
        protected BaseOptionsModel(IFileUtility fileUtility, IDelegateHelper delegateHelper, ILogger logger, string optionsFilePath, params Type[] extraSerializationTypes)
        {
            _fileUtility = fileUtility;
            _delegateHelper = delegateHelper;
            _logger = logger;

            _optionsFilePath = optionsFilePath;
            _data = new OptionsData();
            // The serializer is built once per model because it is costly to create; every type
            // stored as an option value beyond the built-in ones must be passed here or both load
            // and save fail for it.
            _serializer = new XmlSerializer(typeof(KeyValue[]), extraSerializationTypes);

            // Runs while derived constructors have not yet executed, so the load hooks called from
            // here see a partly built object.
            Load();
        }

        /// <summary>
        /// Loads the user preferences from file.
        /// </summary>
        public virtual void Load()
        {
            lock (_lockObject)
            {
                OnStartingDataLoad();

                // Remove existing data.
                _data.Clear();

                // With no file the model stays empty, every read returns the item's default, and
                // the loaded event still fires.
                if (_fileUtility.FileExists(_optionsFilePath))
                {
                    using (Stream optionsStream = _fileUtility.OpenReadStream(_optionsFilePath))
                    {
                        try
                        {
                            // Deserialize the config and add all those KeyValues to our OptionsData.
                            KeyValue[] loadedOptions = (KeyValue[])_serializer.Deserialize(optionsStream);
                            _data.Add(loadedOptions);
                        }
                        catch (Exception exception)
                        {
                            _logger.ErrorFormat("Error loading options from [{0}]:{1}{2}", _optionsFilePath, Environment.NewLine, exception);
                            // On a bad file the data stays cleared, so defaults apply; the
                            // finished hook and the loaded event are both skipped.
                            return;
                        }
                    }

                    // Runs only after a file was read without error.
                    OnFinishedDataLoad();
                }
            }

            // Raised outside the lock so handlers that read options cannot contend with this load.
            FireOptionsLoaded();
        }

        protected void FireOptionsLoaded()
        {
            // Queued rather than run inline, so listeners run later and on the helper's thread.
            _delegateHelper.BeginInvoke(OptionsLoaded);
        }

        protected virtual void OnStartingDataLoad()
        {
        }

        protected virtual void OnFinishedDataLoad()
        {
        }

        /// <summary>
        /// Saves the user prerences to file.
        /// </summary>
        public virtual void Save()
        {
            lock (_lockObject)
            {
                OnStartingDataSave();

                string directory = _fileUtility.GetParentFullPath(_optionsFilePath);
                _fileUtility.EnsureDirectoryExists(directory);

                // Delete the old options file if we're down to no options.

                KeyValue[] keyValueOptions = _data.GetKeyValues();

                // An empty set deletes the file instead of writing an empty array, so the next
                // load sees no file and uses defaults.
                if (keyValueOptions.Length == 0)
                {
                    _fileUtility.DeleteFile(_optionsFilePath);
                }
                else
                {
                    // Sort the config values by key so the options config remains readable when rewritten.
                    Array.Sort(keyValueOptions, (x, y) => 
                        String.Compare(x.Key, y.Key, StringComparison.InvariantCultureIgnoreCase));
                    
                    // Serialize the config to the file.
                    using (Stream optionsStream = _fileUtility.OpenWriteFileStream(_optionsFilePath))
                    {
                        // The sort ahead of this keeps key order stable, so two saves of the same
                        // values give the same file.
                        _serializer.Serialize(optionsStream, keyValueOptions);
                    }
                }
            }

            FireOptionsSaved();
        }
        
        protected void FireOptionsSaved()
        {
            _delegateHelper.BeginInvoke(OptionsSaved);
        }

        protected virtual void OnStartingDataSave()
        {
        }

        public virtual T GetValue<T>(OptionItem<T> optionItem)
        {
            lock (_lockObject)
            {
                // Returns the item's default when the key is absent.
                return _data.GetValue(optionItem.Key, optionItem.DefaultValue);
            }
        }

        public T GetNonNullableValue<T>(OptionItem<T> optionItem) where T : struct 
        {
            lock (_lockObject)
            {
                return _data.GetNonNullableValue(optionItem.Key, optionItem.DefaultValue);
            }
        }

        public virtual void SetValue<T>(OptionItem<T> optionItem, T value)
        {
            lock (_lockObject)
            {
                /* Check if the value is the same as the default value. If so, remove the value
                 * from the set of values, since the value is redundant.
                 */
                if (Equals(optionItem.DefaultValue, value))
                {
                    // Stored values never equal their default, so saving omits them and a later
                    // change to a default takes effect for users who never changed it.
                    _data.Remove(optionItem.Key);
                }
                else
                {
                    // Set the value.
                    _data.SetValue(optionItem.Key, value);
                }

                if (optionItem.TriggersImmediateSave)
                {
                    // Called while the lock is held; the lock object is a monitor, so re-entering
                    // it from Save on the same thread does not block.
                    Save();
                }
            }
        }

        public virtual bool HasValueFor<T>(OptionItem<T> optionItem)
        {
            lock (_lockObject)
            {
                return _data.ContainsKey(optionItem.Key);
            }
        }

        public virtual bool RemoveOption<T>(OptionItem<T> optionItem) 
        {
            lock (_lockObject)
            {
                // Returns true only if the key existed and the item saves at once; a removal
                // without an immediate save still returns false.
                if (_data.Remove(optionItem.Key) && optionItem.TriggersImmediateSave)
                {
                    Save();
                    return true;
                }                
            }

            return false;
        }        
    }
}
