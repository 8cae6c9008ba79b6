using WelroLio.Core.Interop;

namespace WelroLio.Core.ColorUtility
{
    /// <summary>
    /// Creates profile handles and transforms for resource, file and display profiles.
    /// </summary>
    public interface IProfileUtility
    {
        /// <summary>
        /// Opens the resource profile of the given type, with its path resolved through a user
        /// override or the default.
        /// </summary>
        IXRProfileHandle CreateResourceProfileHandle(ResourceProfileTypes resourceProfileType);

        /// <summary>
        /// Opens the profile at the given path.
        /// </summary>
        IXRProfileHandle CreateProfileHandle(string profilePath);

        /// <summary>
        /// Transform from LAB into the profile's device space.
        /// </summary>
        IXRTransform CreateFromLabTransform(IXRProfileHandle profileHandle);

        /// <summary>
        /// One Lab colour in the device space of the profile at that path: RGB or CMYK values.
        /// </summary>
        double[] TransformLabToProfileColorSpace(double labL, double labA, double labB, string profilePath);

        /// <summary>
        /// Transform from the profile's device space into LAB.
        /// </summary>
        IXRTransform CreateToLabTransform(IXRProfileHandle profileHandle);

        /// <summary>
        /// Transform from LAB through the profile and back to LAB.
        /// </summary>
        IXRTransform CreateLabRoundtripTransform(IXRProfileHandle profileHandle);

        /// <summary>
        /// Transform from device values through LAB and back to device values.
        /// </summary>
        IXRTransform CreateRoundtripViaLabTransform(IXRProfileHandle profileHandle);

        /// <summary>
        /// Handle for the profile of the display at that index.
        /// </summary>
        IXRProfileHandle GetProfileHandleForDisplay(int displayIndex);

        /// <summary>
        /// Folder path where system profiles are installed.
        /// </summary>
        string SystemProfilePath { get; }

        /// <summary>
        /// True when the Lab value sent through the display's profile and back moves by more than the
        /// tolerance's display gamut threshold.
        /// </summary>
        bool IsLabValueOutOfDisplayGamut(int displayIndex, ColorObjects.DeltaETolerance deltaETolerance, double labL, double labA, double labB);

        /// <summary>
        /// Path of the Lab resource profile.
        /// </summary>
        string GetLabProfilePath();

        /// <summary>
        /// Opens the profile at that path: whether it opened, and whether its device space is CMYK.
        /// </summary>
        void CheckProfilePath(string profilePath, out bool isValidProfile, out bool isCmykProfile);
    }
}
