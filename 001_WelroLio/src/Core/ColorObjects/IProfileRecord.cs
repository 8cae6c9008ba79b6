using System;
using System.Collections.Generic;
using WelroLio.Core.Interop;

namespace WelroLio.Core.ColorObjects
{
    /// <summary>
    /// Interface for a model that provides profile information but does
    /// not itself represent profile data.
    /// </summary>
    public interface IProfileRecord : INamedBridgeItem
    {
        #region Properties

        /// <summary>
        /// X-Rite profile class constant indicating class of device this profile is for.
        /// </summary>
        string DeviceClass { get; }

        /// <summary>
        /// X-Rite profile color space constant indicating device's color space.
        /// </summary>
        XRColorSpace ColorSpace { get; }

        /// <summary>
        /// Date profile is created.
        /// </summary>
        DateTime CreatedDate { get; }

        /// <summary>
        /// Get human readable color space name for profile.
        /// </summary>
        string ColorSpaceName { get; }

        /// <summary>
        /// Get the number of coordinates used for colorant measurement,
        /// not counting any extra channels beyond the expected number
        /// needed for this profile's color space.
        /// </summary>
        int CoordinateCount { get; }

        /// <summary>
        /// Get list of named extra colors in profile.
        /// </summary>
        IList<string> ExtraColorNames { get; }

        /// <summary>
        /// Flag indicating if profile has names for extra color values.
        /// </summary>
        bool HasExtraColorNames { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Set the associated extra color names with the supplied array of
        /// extra color names.
        /// </summary>
        /// <param name="extraColorNames">Set of extra color names to use, or null to disassociate any values currently in this object.</param>
        void SetExtraColorNames(string[] extraColorNames);

        #endregion
    }
}
