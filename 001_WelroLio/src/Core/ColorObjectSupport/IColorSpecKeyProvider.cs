#region Using statements

using WelroLio.Core.ColorObjects;

#endregion

namespace WelroLio.Core.ColorObjectSupport
{
    #region Interface

    /// <summary>
    /// Generates a cache key to identify if a set of color specifications (e.g. a build color spec) are similar enough
    /// to be considered the same.
    /// </summary>
    public interface IColorSpecKeyProvider
    {
        /// <summary>
        /// Builds the tristimulus key.
        /// </summary>
        /// <param name="illuminantType">Type of the illuminant.</param>
        /// <param name="observer">The observer.</param>
        string GenerateTristumulusKey(IlluminantTypes illuminantType, ObserverTypes observer);

        /// <summary>
        /// This key is built from an object id rather than from illuminant and observer types.
        /// </summary>
        string GenerateSpectralIlluminantKey(string objectId);
    }

    #endregion
}
