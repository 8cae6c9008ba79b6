using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace WelroLio.Core.Interop
{
    /// <summary>
    /// Description, colour space and device class are cached after the first read, on the basis
    /// that the native profile does not change while the handle is open.
    /// </summary>
    [IsImmutable]
    public class  XRProfileHandle : XRPrismObjectBase, IXRProfileHandle, IXRProfileInfo
    {
        /// <summary>
        /// Status code returned when the profile lacks the tag that was asked for.
        /// GetExtraColorNames treats it as "no extra colours" and does not raise an error.
        /// </summary>
        private const int PR_ICC_MISS_TAG = 32;
        private string _description;
        private XRColorSpace? _colorSpace;
        private string _deviceClass;

        /// <summary>
        /// Create an profile handle from the .icc file or virtual profile path. Note that this
        /// method returns a NULL pointer if the profile link could not be created with the input
        /// path.
        /// </summary>
        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr XRProfileFromPathCreate(IntPtr profilePath, ref Int32 xrStatus);

        /// <summary>
        /// Releases the profile handle created by this profile IO library. Use this method
        /// to close an profile handle to an open profile and free its associated resources.
        /// </summary>
        /// <param name="profileHandle">Handle to the <see cref="XRProfileHandle"/> object to release.</param>
        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void XRProfileRelease(IntPtr profileHandle);

        /// <summary>
        /// Gets the description string of the profile in UNICODE format.
        /// Description
        ///
        /// The description is stored in the profile's 'desc' tag.
        /// PROFILE_DESCRIPTION_NAME provides description
        /// To set the profile description string, use the following method:
        /// @Code
        ///	err = XRProfileSetString( kRPProfileDescriptionParam, "Monitor profile for my-computer");
        /// @EndCode
        /// To query the profile for a description string , use the following method:
        /// @Code
        ///	err = XRProfileGetString( kRPProfileDescriptionParam, stringref);
        /// @EndCode
        /// PR_ICC_MISS_TAG returned if the profile is not of 'desc' tag types()v2 or v4)
        /// </summary>
        /// <param name="profileHandle"></param>
        /// <param name="xrStatus"></param>
        /// <returns></returns>
        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr XRProfileGetDescription(IntPtr profileHandle, ref Int32 xrStatus);

        /// <summary>
        /// Gets the color space of the device profile's color components. This information is derived from the
        /// standard ICC header value called Device Color Space. The possible color spaces for this call are:
        /// - PR_CS_RGB
        /// - PR_CS_CMYK
        /// - PR_CS_GRAY
        /// - PR_CS_Lab
        /// - PR_CS_3CLR
        /// - PR_CS_4CLR
        /// - PR_CS_3_COLOR
        /// - PR_CS_4_COLOR
        ///
        /// </summary>
        /// <param name="profileHandle"></param>
        /// <param name="xrStatus"></param>
        /// <returns></returns>
        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern XRColorSpace XRProfileGetColorSpace(IntPtr profileHandle, ref Int32 xrStatus);

        /// <summary>
        /// Description: Get the device class for the given profile. An ICC device profile may beCLASS_DISPLAY or
        /// CLASS_OUTPUT. The ZenviraPREP colorimeters use Display class profiles
        /// and the XRite ColorChecker Spectrophotometers use Output class profiles.
        ///
        /// </summary>
        /// <param name="profileHandle"></param>
        /// <param name="xrStatus"></param>
        /// <returns></returns>
        // Source file: pr_XRProfile.o
        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr XRProfileGetDeviceClass(IntPtr profileHandle, ref Int32 xrStatus);

        /// <summary>
        /// Gets the times and date of when the profile was created.
        /// </summary>
        /// <param name="xrProfilePath">A Prism handle to the profile.</param>
        /// <param name="xrStatus">The xr Prism status.</param>
        /// <returns><see cref="XRDateTime"/></returns>
        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        // Source file: pr_XRProfile.o
        static extern XRDateTime XRProfileGetCreationTime(IntPtr xrProfilePath, ref Int32 xrStatus);

	    /// <summary>
	    /// The native call fills colorNames with string pointers and returns how many names it
	    /// found. SizeParamIndex 2 tells the marshaller the array length is numberOfColors.
	    /// </summary>
	    [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int XRProfileGetExtraColorNamesWrapper(IntPtr profileHandle,
                                                          [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] IntPtr[] colorNames,
                                                          Int32 numberOfColors, ref Int32 xrStatus);

        /// <summary>
        /// Initializes a new instance of the <see cref="XRProfileHandle"/> class.
        /// </summary>
        /// <param name="profilePath">The profile path.</param>
        /// <param name="fileModifiedDate"></param>
        /// <exception cref="InteropObjectCreationException">Unable to create profile interop object from path [{0}] (status code {1}).</exception>
        public XRProfileHandle(string profilePath, DateTime fileModifiedDate)
        {
            // SourcePath is set first so the exception message below can name the path.
            SourcePath = profilePath;

            int xrStatus = -1;
            using (var xrProfilePath = new XRString(SourcePath))
            {
                Pointer = XRProfileFromPathCreate(xrProfilePath.Pointer, ref xrStatus);
                CheckStatusForLicenseError(xrStatus);

                if (Pointer == IntPtr.Zero)
                    throw new InteropObjectCreationException($"Unable to create profile interop object from path [{SourcePath}] (status code {xrStatus}).");

                // Called while the native path string is still alive, because the creation time is
                // read by path and not by handle.
                SetCreationTime(xrProfilePath, fileModifiedDate);
            }

        }

        /// <summary>
        /// Wraps a profile handle created elsewhere; this object then releases it on dispose.
        /// </summary>
        internal XRProfileHandle(IntPtr pointer) : base(pointer)
        {
            if (Pointer == IntPtr.Zero)
                throw new InteropObjectCreationException("The specified pointer is null, so the interop object cannot be created.");
        }

	    /// <summary>
        /// Releases the profile handle.
        /// </summary>
        protected override void OnDispose()
        {
            if (Pointer != IntPtr.Zero)
                XRProfileRelease(Pointer);
        }

        public String SourcePath { get; private set; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            return SourcePath;
        }

        /// <summary>
        /// Gets the description string of the profile in UNICODE format.
        /// </summary>
        /// <returns></returns>
        public string Description
        {
            get
            {
                // A null result is not cached, so a profile with no description calls the native
                // code again on every read.
                if (_description == null)
                {
                    int xrStatus = -1;
                    IntPtr stringPtr = XRProfileGetDescription(Pointer, ref xrStatus);
                    CheckStatusForLicenseError(xrStatus);

                    if (stringPtr != IntPtr.Zero)
                    {
                        using (var xrStringValue = new XRString(stringPtr))
                        {
                            _description = xrStringValue.Value;
                        }
                    }
                }

                return _description;
            }
        }

        /// <summary>
        /// Gets the color space of the device profile's color components. This information is derived from the
        /// standard ICC header value called Device Color Space.
        /// Color space returned will be one of: RGB, CMYK, Gray, Lab, 3CLR, or 4CLR.
        /// </summary>
        public XRColorSpace ColorSpace
        {
            get
            {
                if (_colorSpace == null)
                {
                    int xrStatus = -1;
                    _colorSpace = XRProfileGetColorSpace(Pointer, ref xrStatus);
                    CheckStatusForLicenseError(xrStatus);
                }

                return _colorSpace.Value;
            }
        }

        /// <summary>
        /// Gets the device class for the given profile. An ICC device profile may be CLASS_DISPLAY or
        /// CLASS_OUTPUT. The ZenviraPREP colorimeters use Display class profiles
        /// and the Zenvira colorpath uses Output class profiles.
        /// </summary>
        public string DeviceClass
        {
            get
            {
                if (_deviceClass == null)
                {
                    int xrStatus = -1;
                    IntPtr stringPtr = XRProfileGetDeviceClass(Pointer, ref xrStatus);
                    CheckStatusForLicenseError(xrStatus);

                    // Unlike Description, a null pointer is not checked here. The XRString
                    // constructor throws InteropObjectCreationException if the pointer is null.
                    using (var xrStringValue = new XRString(stringPtr))
                    {
                        _deviceClass = xrStringValue.Value;
                    }
                }

                return _deviceClass;
            }
        }

        /// <summary>
        /// Gets the creation time of the profile.
        /// </summary>
        /// <value>The creation time of the profile.</value>
        public DateTime CreationTime { get; set; }

        /// <summary>
        /// Set the <see cref="CreationTime"/> if the profile has one.
        /// </summary>
        /// <param name="xrProfilePath">Profile path wrapped in the XRString Prism interop object.</param>
        /// <param name="fileModifiedDate">Last modified date of file, to be used if Prism does not contain a creation date.</param>
        private void SetCreationTime(XRString xrProfilePath, DateTime fileModifiedDate)
        {
            int xrStatus = -1;

            // Some profiles have no creation date, or an invalid one such as month 0. In that case
            // the file's modification date is used and the error is kept, not thrown.
            var xrCreationTime = XRProfileGetCreationTime(xrProfilePath.Pointer, ref xrStatus);
            CheckStatusForLicenseError(xrStatus);

            try
            {
                CreationTime = new DateTime(xrCreationTime.year, 
                                            xrCreationTime.month, 
                                            xrCreationTime.day,
                                            xrCreationTime.hour, 
                                            xrCreationTime.minute, 
                                            xrCreationTime.second);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                // The error is recorded in ObjectCreationException so the caller can see the date
                // problem without construction failing.
                ObjectCreationException = new InteropObjectCreationException("Unable to convert read profile creation date/time [" + xrCreationTime + "].", ex);
                CreationTime = fileModifiedDate;
            }
        }

        /// <summary>
        /// Gets the object creation exception if any errors happened.
        /// </summary>
        /// <value>The object creation exception.</value>
        public Exception ObjectCreationException { get; private set; }

        /// <summary>
        /// Gets the extra color names for profiles that support extra colors.
        /// </summary>
        /// <param name="numberExtraColors">The number extra colors.</param>
        /// <returns></returns>
        public string[] GetExtraColorNames(int numberExtraColors)
        {
            int xrStatus = -1;
            // The caller must know the number of extra colours in advance. The array holds one
            // native string pointer per colour.
            var profileHandles = new IntPtr[numberExtraColors];
            int numberOfColors = XRProfileGetExtraColorNamesWrapper(Pointer, profileHandles, numberExtraColors, ref xrStatus);

            // A profile without the extra-colour tag gives an empty array, not an error. That is
            // why this check comes before the licence check.
            if (xrStatus == PR_ICC_MISS_TAG)
                return new string[]{};

            CheckStatusForLicenseError(xrStatus);

            var extraStrings = new string[numberExtraColors];

            // If the native count differs from the requested count, each name becomes the text of
            // numberExtraColors + 4. For example, a request for 3 gives "7", "7", "7".
            if (numberOfColors != numberExtraColors)
            {
                for (int count = 0; count < numberExtraColors; count++)
                {
                    extraStrings[count] = (numberExtraColors +4).ToString();
                }
            }
            else
            {
                for (int count = 0; count < numberExtraColors; count++)
                {
                    // Each returned pointer is wrapped so that it is released after its value has
                    // been copied out.
                    using (var xrString = new XRString(profileHandles[count]))
                    {
                        extraStrings[count] = xrString.Value;
                    }
                }
            }

            return extraStrings;
        }
    }
}
