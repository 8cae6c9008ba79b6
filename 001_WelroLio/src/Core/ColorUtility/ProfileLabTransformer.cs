using System;
using WelroLio.Core.Interop;

namespace WelroLio.Core.ColorUtility
{
    /// <summary>
    /// Transforms points from Lab to the profile as well as from the profile to Lab.
    /// </summary>
    public class ProfileLabTransformer : DisposableBase, IProfileLabTransformer
    {
        /// <summary>
        /// Created on first use from this utility and never released here. Only the handle and
        /// transforms below are disposed by this object.
        /// </summary>
        private readonly IProfileUtility _profileUtility;
        /// <summary>
        /// Built lazily from ProfilePath, or set from outside. Either way OnDispose releases it, so
        /// a handle passed in is owned by this object afterwards.
        /// </summary>
        private IXRProfileHandle _profileHandleWrapper;
        private IXRTransform _labToProfileTransform;
        private IXRTransform _profileToLabTransform;
        private IXRTransform _labRoundtripTransform;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileLabTransformer"/> class.
        /// </summary>
        /// <param name="profileUtility">The object used for creating the transformations.</param>
        public ProfileLabTransformer(IProfileUtility profileUtility)
        {
            _profileUtility = profileUtility;
        }

        /// <summary>
        /// Releases all objects used by this object.
        /// </summary>
        protected override void OnDispose()
        {
            // The transforms are released before the profile handle they were built from, so no
            // transform outlives its profile. Each field is nulled so a later lazy getter would
            // build a fresh object instead of using a released one.
            if (_labToProfileTransform != null)
            {
                _labToProfileTransform.Dispose();
                _labToProfileTransform = null;
            }

            if (_profileToLabTransform != null)
            {
                _profileToLabTransform.Dispose();
                _profileToLabTransform = null;
            }

            if (_labRoundtripTransform != null)
            {
                _labRoundtripTransform.Dispose();
                _labRoundtripTransform = null;
            }

            if (_profileHandleWrapper != null)
            {
                _profileHandleWrapper.Dispose();
                _profileHandleWrapper = null;
            }
        }

        /// <summary>
        /// Gets or sets the profile path.
        /// </summary>
        /// <value>The profile path.</value>
        public string ProfilePath { get; set; }

        /// <summary>
        /// Gets or sets the profile handle wrapper.
        /// </summary>
        /// <value>The profile handle wrapper.</value>
        public IXRProfileHandle ProfileHandleWrapper
        {
            // ProfilePath must be set before the first read. Changing it afterwards has no effect,
            // because the handle is cached.
            get { return _profileHandleWrapper ?? (_profileHandleWrapper = _profileUtility.CreateProfileHandle(ProfilePath)); }
            set { _profileHandleWrapper = value; }
        }

        /// <summary>
        /// Gets the lab to profile transform.
        /// </summary>
        /// <value>The lab to profile transform.</value>
        IXRTransform LabToProfileTransform
        {
            // Each transform is built once, on first use, and then reused until dispose.
            get { return _labToProfileTransform ?? (_labToProfileTransform = _profileUtility.CreateFromLabTransform(ProfileHandleWrapper)); }
        }

        /// <summary>
        /// Gets the profile to lab transform.
        /// </summary>
        /// <value>The profile to lab transform.</value>
        IXRTransform ProfileToLabTransform
        {
            get { return _profileToLabTransform ?? (_profileToLabTransform = _profileUtility.CreateToLabTransform(ProfileHandleWrapper)); }
        }


        /// <summary>
        /// Gets the lab roundtrip transform.
        /// </summary>
        /// <value>The lab roundtrip transform.</value>
        IXRTransform LabRoundtripTransform
        {
            get { return _labRoundtripTransform ?? (_labRoundtripTransform = _profileUtility.CreateLabRoundtripTransform(ProfileHandleWrapper)); }
        }

        /// <summary>
        /// Transforms the profile colors from lab.
        /// </summary>
        /// <param name="labL">The Lab l component.</param>
        /// <param name="labA">The Lab a component.</param>
        /// <param name="labB">The Lab b component.</param>
        /// <param name="numOutputChannels">The number of output channels going back from Prism.</param>
        /// <returns>Number of coordinates as <paramref name="numOutputChannels"/>.</returns>
        public double[] TransformFromLab(double labL, double labA, double labB, int numOutputChannels)
        {
            // L is clamped to at most 100, so an input of 104.2 is sent as 100. L values below
            // zero and the a and b values pass through unchanged.
            labL = Math.Min(100, labL);

            var valueArray = new[] { labL, labA, labB };
            // The caller chooses how many values come back. That count must match the channel
            // count of the profile's colour space, for example 4 for CMYK, because the native call
            // writes into a buffer of exactly that size.
            var transformedValues = LabToProfileTransform.TransformValues(XRColorSpace.Lab, valueArray, numOutputChannels);

            return transformedValues;
        }

        /// <summary>
        /// Transforms the profile colors to lab.
        /// </summary>
        /// <param name="sourceColorSpace"></param>
        /// <param name="sourceCoordinates"></param>
        /// <returns>Color coordinates in Lab.</returns>
        public double[] TransformToLab(XRColorSpace sourceColorSpace, double[] sourceCoordinates)
        {
            // Lab always has three components, so the output buffer is fixed at three.
            const int numComponentsLab = 3;

            var labReturnedValues = ProfileToLabTransform.TransformValues(sourceColorSpace, sourceCoordinates, numComponentsLab);
            return labReturnedValues;
        }

        /// <summary>
        /// Does a lab roundtrip using the <see cref="ProfilePath"/> as-is.
        /// </summary>
        /// <param name="labL">The Lab L component.</param>
        /// <param name="labA">The Lab a component.</param>
        /// <param name="labB">The Lab b component.</param>
        /// <returns>Lab color coordinates, as read from the monitor.</returns>
        public double[] RoundtripLab(double labL, double labA, double labB)
        {
            const int numComponentsLab = 3;
            var valueArray = new[] { labL, labA, labB};
            // Sends Lab through the profile and back to Lab. This shows how a colour survives the
            // profile's gamut, with no clamping of L as in TransformFromLab.
            var transformedValues = LabRoundtripTransform.TransformValues(XRColorSpace.Lab, valueArray, numComponentsLab);

            return transformedValues;
        }

    }
}
