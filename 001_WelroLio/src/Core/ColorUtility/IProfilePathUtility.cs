namespace WelroLio.Core.ColorUtility
{
    /// <summary>
    /// Resolves paths to the resource ICC profiles.
    /// </summary>
    public interface IProfilePathUtility
    {
        /// <summary>
        /// Determine and return path to user override profile if it exists, falling back
        /// to system-provided default, based upon supplied key into resource path cache.
        /// </summary>
        string GetResourceProfilePath(ResourceProfileTypes resourceProfileType);
    }
}
