/*
 * Holds a named setting with a default value that may be forbidden. When useDefaultAllowed is
 * false the default is still stored, but reading DefaultValue throws ApplicationException naming
 * the key, so that app level must give its own value.
 */
using System;

namespace WelroLio.Core.Config
{
    [IsImmutable]
    public class AppLevelItem<T>
    {
        private readonly bool _useDefaultAllowed;
        private T _defaultValue;

        public AppLevelItem(string key, T defaultValue, bool useDefaultAllowed = true)
        {
            _useDefaultAllowed = useDefaultAllowed;
            Key = key;
            DefaultValue = defaultValue;
        }

        public string Key { get; private set; }

        public T DefaultValue
        {
            get
            {
                if (!_useDefaultAllowed) throw new ApplicationException(string.Format("The app level has to specify the setting {0} because no default is provided.", Key));
                return _defaultValue;
            }
            private set { _defaultValue = value; }
        }
    }
}
