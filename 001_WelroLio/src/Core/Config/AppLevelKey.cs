/*
 * Identifies an app suite and an app by their key strings, names and GUID strings, with value
 * equality over those six fields.
 */
namespace WelroLio.Core.Config
{
    public sealed class AppLevelKey
    {
        public AppLevelKey(string appSuiteLevelKeyString, string appSuiteLevelName, string appSuiteLevelGuid, 
            string appLevelKeyString, string appLevelName, string appLevelGuid)
        {
            AppSuiteLevelKeyString = appSuiteLevelKeyString;
            AppSuiteLevelName = appSuiteLevelName;
            AppSuiteLevelGuid = appSuiteLevelGuid;
            AppLevelKeyString = appLevelKeyString;
            AppLevelName = appLevelName;
            AppLevelGuid = appLevelGuid;
        }

        public string AppSuiteLevelKeyString { get; private set; }
        public string AppSuiteLevelName { get; private set; }
        public string AppSuiteLevelGuid { get; private set; }
        public string AppLevelKeyString { get; private set; }
        public string AppLevelName { get; private set; }
        public string AppLevelGuid { get; private set; }

        /// <summary>
        /// Settable, and left out of Equals and GetHashCode, so two keys that differ only here are
        /// equal.
        /// </summary>
        public bool IsAppLevelPermanent { get; set; }

        public override string ToString()
        {
            return string.Format("{0} - {1}", AppSuiteLevelName, AppLevelName);
        }

        public bool Equals(AppLevelKey other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Compares all six strings with static Equals, so two null fields count as equal.
            return Equals(other.AppSuiteLevelKeyString, AppSuiteLevelKeyString) && Equals(other.AppSuiteLevelName, AppSuiteLevelName) && Equals(other.AppSuiteLevelGuid, AppSuiteLevelGuid) && Equals(other.AppLevelKeyString, AppLevelKeyString) && Equals(other.AppLevelName, AppLevelName) && Equals(other.AppLevelGuid, AppLevelGuid);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Exact type check; since the class is sealed, this rejects only other types.
            if (obj.GetType() != typeof (AppLevelKey)) return false;
            return Equals((AppLevelKey) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Each field's hash is mixed in by multiplying the running result by 397 and
                // XOR-ing. Null fields count as 0, and unchecked lets overflow wrap around.
                int result = AppSuiteLevelKeyString != null ? AppSuiteLevelKeyString.GetHashCode() : 0;
                result = (result*397) ^ (AppSuiteLevelName != null ? AppSuiteLevelName.GetHashCode() : 0);
                result = (result*397) ^ (AppSuiteLevelGuid != null ? AppSuiteLevelGuid.GetHashCode() : 0);
                result = (result*397) ^ (AppLevelKeyString != null ? AppLevelKeyString.GetHashCode() : 0);
                result = (result*397) ^ (AppLevelName != null ? AppLevelName.GetHashCode() : 0);
                result = (result*397) ^ (AppLevelGuid != null ? AppLevelGuid.GetHashCode() : 0);
                return result;
            }
        }

        public static bool operator ==(AppLevelKey left, AppLevelKey right)
        {
            // Static object.Equals returns true for two nulls and false for one null; otherwise it
            // calls the Equals(object) override.
            return Equals(left, right);
        }

        public static bool operator !=(AppLevelKey left, AppLevelKey right)
        {
            return !Equals(left, right);
        }
    }
}
