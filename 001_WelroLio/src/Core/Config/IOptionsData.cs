/*
 * Cloneable store of option values keyed by string. Typed reads fall back to a supplied default,
 * and the whole set can be exported or added to as KeyValue arrays.
 */
using System;
using WelroLio.Core.Utility;
namespace WelroLio.Core.Config
{
    public interface IOptionsData : ICloneable
    {
        bool ContainsKey(string key);
        T GetValue<T>(string key, T defaultValue);
        T GetNonNullableValue<T>(string key, T defaultValue) where T : struct;
        void SetValue(string key, object value);
        void Clear();
        void Add(KeyValue[] keyValues);
        KeyValue[] GetKeyValues();
        bool Remove(string key);
    }
}
