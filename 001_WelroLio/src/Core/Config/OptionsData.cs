using System;
using System.Collections;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Config
{
	/// <summary>
	/// Untyped key/value store for options; values keep whatever runtime type they were stored
	/// with.
	/// </summary>
	public class OptionsData : IOptionsData
	{
	    public OptionsData()
	    {
            _optionsMap = new Hashtable();
        }

	    public bool ContainsKey(string key)
	    {
            return _optionsMap.ContainsKey(key);
        }

        public T GetValue<T>(string key, T defaultValue)
	    {
	        if (_optionsMap.ContainsKey(key))
	        {
	            // The cast throws if the stored value is not a T.
	            return (T) _optionsMap[key];
	        }

	        return defaultValue;
	    }

	    /// <summary>
	    /// Enums stored as strings are parsed by name; if parsing fails, or the enum is stored in
	    /// any non-string form, the default is returned. A string stored for an int is parsed and
	    /// throws on bad text.
	    /// </summary>
	    public T GetNonNullableValue<T>(string key, T defaultValue) where T : struct
	    {
	        if (_optionsMap.ContainsKey(key))
	        {
	            var val = _optionsMap[key];
	            var strVal = val as string;
	            var isEnum = typeof (T).IsEnum;
	            if (strVal != null)
	            {
	                if (isEnum)
	                {
                        // Special handling for enums stored as strings, so that we can tolerate changes to the type 

                        T retVal;
	                    if (Enum.TryParse(strVal, out retVal))
	                    {
	                        return retVal;
	                    }
	                }
	                else
	                {
                        // Strings stored for any value type other than int fall through to the
                        // cast below, which throws.
                        if (typeof(T) == typeof(int))
                        {
                            // Some options that are bound to UI controls get stored as strings. Try and convert them on the way out 
                            return (T)(object)int.Parse(strVal);
                        }
	                }
	            }

                // If the above logic didn't catch anything, just cast the value as a T
	            if (!isEnum)
	            {
	                return (T) val;
	            }
	        }

	        return defaultValue;
	    }

	    public void SetValue(string key, object value)
	    {
            _optionsMap[key] = value;
        }

	    public void Clear()
	    {
            _optionsMap.Clear();
        }

	    public void Add(KeyValue[] keyValues)
	    {
	        foreach (var keyValue in keyValues)
	        {
	            _optionsMap[keyValue.Key] = keyValue.Value;
	        }
	    }

	    public KeyValue[] GetKeyValues()
	    {
	        // Output order follows Hashtable enumeration order, not insertion order.
	        var keyValues = new KeyValue[_optionsMap.Count];
            var keys = _optionsMap.Keys;
	        var i = 0;
	        // The foreach casts every key to string, so a non-string key throws here.
	        foreach (string key in keys)
	        {
	            keyValues[i++] = new KeyValue(key, _optionsMap[key]);
	        }

	        return keyValues;
	    }

	    public bool Remove(string key)
	    {
	        if (_optionsMap.ContainsKey(key))
	        {
	            _optionsMap.Remove(key);
                return true;
	        }

	        return false;
	    }

	    #region ICloneable impl

        object ICloneable.Clone()
        {
            return Clone();
        }

        public OptionsData Clone()
        {
            // Shallow copy: the clone has its own Hashtable, but the stored values themselves are
            // shared.
            var clone = new OptionsData();
            foreach (DictionaryEntry entry in _optionsMap)
            {
                clone._optionsMap[entry.Key] = entry.Value;
            }
            return clone;
        }

        #endregion // ICloneable impl

	    private readonly Hashtable _optionsMap;
	}
}
