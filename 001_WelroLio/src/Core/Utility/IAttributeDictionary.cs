using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WelroLio.Core.Utility
{
	/// <summary>
	/// This is an object that holds a dictionary of key/values.  Implements
	/// a 2-way message passing interface (get/set) so consumers can write
	/// code like this:
	///			double value = (double) colorItem.Attributes[colorKey];
	///			colorItem.Attributes[propertyKey] = propertyValue;
	/// </summary>
	public interface IAttributeDictionary : IDictionary<string, object>, ISerializable
	{
		/// <summary>
		/// Checks the specified predicate, and if it evaluates to true, adds the specified
		/// key and value to this dictionary. The predicate content can use the value to
		/// be added as needed.
		/// </summary>
		/// <param name="checkAction">The predicate to check.</param>
		/// <param name="key">The key to add.</param>
		/// <param name="value">The value to add.</param>
		void AddIf(Func<bool> checkAction, string key, object value);

		/// <summary>
		/// Stores the value under key and hands the same value back, so a store and its use can
		/// share one expression.
		/// </summary>
		T AddAndGet<T>(string key, T value);

		/// <summary>
		/// Returns the value stored with the specified key.
		/// </summary>
		/// <typeparam name="T">The type of value to return.</typeparam>
		/// <param name="key">The key to the value.</param>
		T GetValue<T>(string key);

		/// <summary>
		/// Typed lookup that returns false instead of throwing when the key is missing.
		/// </summary>
		bool TryGetValue<T>(string key, out T value);
		/// <summary>
		/// Returns defaultValue when the key is absent, so callers need no separate existence
		/// check.
		/// </summary>
		T GetValueOrDefault<T>(string key, T defaultValue);
		/// <summary>
		/// Stores the value, or removes the key when value equals default(T), so defaults never
		/// linger as entries; the bool reports the outcome.
		/// </summary>
		bool SetValueOrRemoveIfDefault<T>(string key, T value);
		/// <summary>
		/// True only when the key exists and its stored value matches the given value.
		/// </summary>
		bool ContainsKeyValue(string key, object value);
		/// <summary>
		/// Yields every entry with its value cast to T.
		/// </summary>
		IEnumerable<KeyValuePair<string, T>> EnumerateAs<T>();

		string GetString(string key);
		DateTime GetDateTime(string key);
		/// <summary>
		/// Nested dictionaries let an attribute hold a further group of attributes.
		/// </summary>
		IAttributeDictionary GetAttributes(string key);
		IAttributeDictionary GetAttributesOrDefault(string key);
		double GetDouble(string key);
		/// <summary>
		/// Reads a value inside a nested dictionary, falling back to defaultValue when either level
		/// is missing.
		/// </summary>
		T GetSubAttributeOrDefault<T>(string attributesKey, string subAttributeKey, T defaultValue);
	}
}
