using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace WelroLio.Core.Interop
{
    /// <summary>
    /// An object that encapsulates color transform operations for a transform.
    /// Initially, creation of this object builds an LUT and assigns it to the
    /// object. You then construct a transform using an array of input values and a
    /// target color space. The resulting object holds the result of the transform.
    ///
    /// Internally, this object builds lookup tables (LUTs) 33x33x33 points that are
    /// then applied to points using a tri-linear interpolation algorithm.
    /// @ingroup XRTransform
    /// </summary>
    public class XRTransform : XRPrismObjectBase, IXRTransform
    {
        /// <summary>
        /// Creates a transformation object and builds the necessary
        /// internal lookup tables between the profiles.
        /// paramsArray is an xrs01 array of color ptr and xrs01 array of ints that
        /// specify the rendering intent for the specified color ptr
        /// renderingIntent contains the corresponding intent for each profile
        ///
        /// @param[in]  paramsArray	Valid XRPrism parameters array
        /// </summary>
        /// <param name="profileHandles">The profile handles.</param>
        /// <param name="numProfiles">The number profiles.</param>
        /// <param name="renderingIntents">The rendering intents.</param>
        /// <param name="xrStatus">Out value to receive any erros being returned.</param>
        /// <returns>Pointer to the interop transform object</returns>
        /// <remarks>
        /// From Prism SDK
        /// </remarks>
        // Source file: pr_XRTransform.o
        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr XRTransformCreate(
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysInt, SizeParamIndex = 1)]IntPtr[] profileHandles, Int32 numProfiles,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 1)] Int32[] renderingIntents, ref Int32 xrStatus);
        /// <summary>
        /// Releases the specified transform.
        /// </summary>
        /// <param name="transformPointer">Pointer to the <see cref="XRTransform"/> object to release.</param>
        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void XRTransformRelease(IntPtr transformPointer);

        /// <summary>
        /// Transform an array of coordinates.
        /// @param[in]            transform                   Transform to use
        /// @param[in]            sourceCoordinates           Array of coordinates to transform
        /// @param[in]            numberCoordinates           number of coordinates to transform
        /// @param[in]            colorSpace                  Color space of incoming values
        /// @param[out]            transformedColorCoordsPointer      Return value, caller must pre-allocate
        /// </summary>
        /// <param name="transformPointer">Transform to use</param>
        /// <param name="sourceCoordinates">Array of coordinates to transform</param>
        /// <param name="numberCoordinates">number of coordinates to transform</param>
        /// <param name="colorSpace">Color space of incoming values</param>
        /// <param name="transformedColorCoordsPointer">Return value, caller must pre-allocate</param>
        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void XRTransformDoTransformWrapper(IntPtr transformPointer,
                                                         [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] double[] sourceCoordinates,
                                                         int numberCoordinates,
                                                         XRColorSpace colorSpace,
                                                         IntPtr transformedColorCoordsPointer,
                                                         ref Int32 xrStatus);

        /// <summary>
        /// Creates a new instance of the <see cref="XRTransform" /> class.
        /// </summary>
        /// <param name="profileHandles">The list of profile handles that will go into the color transform.</param>
        /// <param name="renderingIntent"><see cref="RenderingIntents"/>  to use before sending to Prism.</param>
        /// <remarks>
        /// The given rendering intent is used for every profile in the transform.
        /// </remarks>
        public XRTransform(IEnumerable<IXRProfileHandle> profileHandles, RenderingIntents renderingIntent)
        {
            // Each handle's native pointer is passed in list order. The order decides the
            // direction of the transform, source first.
            var profileHandlePointers = profileHandles.Select(profileHandle => profileHandle.Pointer).ToArray();
            // The intent array holds one entry per profile, matching the count passed to native code.
            var renderingIntentAsNumber = Enumerable.Repeat((int)renderingIntent, profileHandlePointers.Length).ToArray();

            int xrStatus = -1;
            Pointer = XRTransformCreate(profileHandlePointers, profileHandlePointers.Length, renderingIntentAsNumber, ref xrStatus);
            CheckStatusForLicenseError(xrStatus);

            if (Pointer == IntPtr.Zero)
                throw new InteropObjectCreationException("Unable to create interop object using the external create method.");
        }

        /// <summary>
        /// Releases the transform.
        /// </summary>
        protected override void OnDispose()
        {
            if (Pointer != IntPtr.Zero)
                XRTransformRelease(Pointer);
        }

        /// <summary>
        /// Transform an array of coordinates.
        /// Not working for spectral inputs when outputting to XYZ.
        /// </summary>
        /// <param name="sourceColorSpace">Color space of incoming values.</param>
        /// <param name="sourceCoordinates">Array of coordinates to transform.</param>
        /// <param name="numOutputChannels">The number output channels.</param>
        /// <returns></returns>
        public double[] TransformValues(XRColorSpace sourceColorSpace, double[] sourceCoordinates, int numOutputChannels)
        {
            int xrStatus = -1;
            // The output buffer holds exactly numOutputChannels values, so that count must equal
            // the channel count of the transform's output space.
            var returnedValues = new double[numOutputChannels];
            // The pin is released as soon as the native call returns, before the status is
            // checked. The array is only read after that point.
            using (var pinnedObject = new PinnedObject(returnedValues))
            {
                // The source length is passed as the coordinate count, so for one Lab point this
                // is 3.
                XRTransformDoTransformWrapper(Pointer, sourceCoordinates, sourceCoordinates.Length, sourceColorSpace, pinnedObject.Pointer, ref xrStatus);
            }
            CheckStatusForLicenseError(xrStatus);

            return returnedValues;
        }
    }
}
