/*
 * Exposes a native color library (Prism.dll), plus one call from Windows' mscms.dll, as
 * IPrismWrapper methods that take and return managed doubles, bytes, strings and lists. Most
 * methods follow the same path: pack inputs into pinned structs, XRColor/XRIlluminant wrappers or
 * XRString pointers, call the import with a status int preset to -1, pass that status to
 * CheckStatusForLicenseError from the base class, then copy coordinates out of the returned native
 * color. InitializePrism yields a token that FinalizePrism takes back. A variance engine handle
 * runs from CreateVarianceEngine through GetVarianceValue to ReleaseVarianceEngine. The one shared
 * state is the static delta E delegate cache.
 */
namespace WelroLio.Core.Interop
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Runtime.InteropServices;
	using System.Text;
	using WelroLio.Core.ColorObjects;
	using WelroLio.Core.Config;
	using WelroLio.Core.Utility;

	// ReSharper disable InconsistentNaming
	[InjectedSingleton]
	public class PrismWrapper : PrismWrapperBase, IPrismWrapper
	{
		/// <summary>
		/// Delta E tolerance handed unchanged to XRVarianceCreateEngine by CreateVarianceEngine.
		/// </summary>
		private const double VarianceDeltaE = 3.0;
		/// <summary>
		/// Placed in both slots of the rendering intent array given to the variance engine.
		/// </summary>
		private const int RenderingIntentAbsoluteColorimetric = 3;
		/// <summary>
		/// Length of the buffer GetVarianceValue allocates for each XRVarianceGet call; that import
		/// takes no length, so the buffer must hold everything the engine writes for one index.
		/// </summary>
		public const int LogoReflectanceCount = 36;

		/// <summary>
		/// Sequential layout keeps the field order the native initializer reads; InitializePrism
		/// fills Size from the marshaled size.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct PrismOptions
		{
			public uint Size;
		}
		/// <summary>
		/// Three sequential doubles, used both as a pinned Lab or LCh input and as a by-value
		/// return from the centroid and harmony imports.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct XRColorCoord3D
		{
			public double coord1;
			public double coord2;
			public double coord3;
			/// <summary>
			/// A property rather than a field, so it adds nothing to the marshaled layout; each
			/// read builds a new array in coord1, coord2, coord3 order, so callers can change it
			/// without touching the struct.
			/// </summary>
			public double[] Coordinates
			{
				get { return new[] { coord1, coord2, coord3 }; }
			}
		}

		#region DLL Imports

		/// <summary>
		/// Presetting each status to -1 in the wrappers means a call that never writes the status
		/// is not read as 0, the value the code treats as success.
		/// </summary>
		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr XRPrismInitializeLibrary(ref PrismOptions options, ref int status);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void XRPrismFinalizeLibrary(IntPtr token);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void XRSetLicensePath(IntPtr filePath, ref int xrStatus);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void XRSetLicenseCustomerName(IntPtr customerName, ref int xrStatus);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void XRSetMaximumColorCountForImageExtraction(Int32 maxColorsToReturn);

		/// <summary>
		/// These three take a managed string marshaled by the runtime, whereas the license setters
		/// take pointers from XRString.
		/// </summary>
		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void XRSetGenericGrayscaleProfileForImageExtraction(string profilePath);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void XRSetGenericRgbProfileForImageExtraction(string profilePath);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void XRSetGenericCmykProfileForImageExtraction(string profilePath);

		[DllImport("Prism.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		private static extern Int32 XRExtractColorsFromImage(IntPtr pathToImage, IntPtr doubleArrPointer, ref int xrStatus);

		/// <summary>
		/// Returns a pointer to an array of color pointers, one per out tint value, which
		/// InterpolateTints walks.
		/// </summary>
		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr XRInterpolateTints(IntPtr[] colors,
			double[] inTintValues,
			int numInTints,
			double[] outTintValues,
			int numOutTints,
			ref int xrStatus);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr XRConvertColorsWithColorSpaceDefinitionAndChromaticAdaptation(
			IntPtr[] inColor,
			int numberOfPoints,
			IntPtr illuminationColor,
			IntPtr colorSpaceDef,
			XRChromaticAdaption adaption,
			ref int xrStatus);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr XRConvertColor(IntPtr inColorRef, XRColorSpace colorSpace, ref int xrStatus);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr XRConvertLabToSpectralWithIlluminant(IntPtr lab, XRIlluminantType illuminant, ref int xrStatus);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr XRConvertLabToSpectralWithIlluminantCurve(
			IntPtr labRef,
			IntPtr illuminant,
			XRObserverType obsv,
			ref int xrStatus);

		/// <summary>
		/// The two StringBuilders receive the name and category text; GetCentroidInformationFromLab
		/// gives each a capacity of 256.
		/// </summary>
		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void XRLookupCentroidLabWrapper(IntPtr labPointer,
			ref int pnIndex,
			StringBuilder pszName,
			StringBuilder pszCategory,
			ref int xrStatus);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern XRColorCoord3D XRGetCentroidLabColorWrapper(int centroidNumber, ref int xrStatus);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern XRColorCoord3D XRComputeHueMonochromaticLowLChWrapper(IntPtr inLch, ref int xrStatus);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern XRColorCoord3D XRComputeHueMonochromaticHighLChWrapper(IntPtr inLch, ref int xrStatus);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern XRColorCoord3D XRComputeNearNeighborMinus30LChWrapper(IntPtr inLch, ref int xrStatus);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern XRColorCoord3D XRComputeNearNeighborPlus30LChWrapper(IntPtr inLch, ref int xrStatus);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern XRColorCoord3D XRComputeFarNeighborMinus150LChWrapper(IntPtr inLch, ref int xrStatus);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern XRColorCoord3D XRComputeFarNeighborPlus150LChWrapper(IntPtr inLch, ref int xrStatus);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern XRColorCoord3D XRComputeTriadicMinusLChWrapper(IntPtr inLch, ref int xrStatus);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern XRColorCoord3D XRComputeTriadicPlusLChWrapper(IntPtr inLch, ref int xrStatus);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern XRColorCoord3D XRComputeComplementaryLchWrapper(IntPtr inLch, ref int xrStatus);

		/// <summary>
		/// mixSteps is passed by ref so the caller's value goes in and whatever the native side
		/// writes comes back to CreateVarianceEngine's caller.
		/// </summary>
		[DllImport("Prism.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr XRVarianceCreateEngine(double[] spectral1,
			double[] spectral2,
			double dE,
			IntPtr szLABProfilePointer,
			IntPtr szDeviceProfilePointer,
			int[] renderingIntents,
			ref int mixSteps,
			ref int xrStatus);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void XRVarianceGet(IntPtr enginePointer, int nIndex, double[] variance, ref int xrStatus);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void XRVarianceRelease(IntPtr enginePointer);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr XRDisplayProfileGetDefaultPath(ref int xrStatus);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr XRDisplayProfileGetPathWithMonitorIndex(int displayIndex, ref int xrStatus);

		/// <summary>
		/// SetLastError lets GetSystemProfilePath read the failure code through
		/// Marshal.GetLastWin32Error.
		/// </summary>
		[DllImport("mscms.dll", SetLastError = true)]
		private static extern Boolean GetColorDirectory(String pMachineName, StringBuilder pBuffer, ref UInt32 pdwSize);

		/// <summary>
		/// Takes PinnedObject rather than IntPtr so CalculateDeltaE can serve all four delta E
		/// imports; each caller unwraps Pointer and adds its own weighting constants.
		/// </summary>
		private delegate double CalculateDeltaEDelegate(PinnedObject pinnedLab1, PinnedObject pinnedLab2, ref int xrStatus);
		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern double XRCalculateDeltaEWrapper(IntPtr labPointer1, IntPtr labPointer2, ref int xrStatus);
		/// <summary>
		/// Set lazily on the first CalculateDeltaELabCH call and shared by every instance, since it
		/// is static.
		/// </summary>
		private static CalculateDeltaEDelegate calculateDeltaEDelegate;

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern double XRCalculateDeltaE94WithLchWrapper(
			IntPtr labPointer1,
			IntPtr labPointer2,
			double kL,
			double kC,
			double kH,
			ref int xrStatus);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern double XRCalculateDeltaECMCWrapper(IntPtr labPointer1,
			IntPtr labPointer2,
			double kL,
			double kC,
			ref int xrStatus);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern double XRCalculateDeltaE2000LabWrapper(
			IntPtr labPointer1,
			IntPtr labPointer2,
			double kL,
			double kC,
			double kH,
			ref int xrStatus);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr XRDisplayTargetCreate(ref int pnNumPoints, ref int xrStatus);

		#endregion

		#region Interop Functions

		/// <summary>
		/// Size is set to Marshal.SizeOf of the struct (4 bytes for its one uint) before the call.
		/// Any nonzero status yields IntPtr.Zero instead of the token, so callers test for zero
		/// rather than reading a status.
		/// </summary>
		public IntPtr InitializePrism()
		{
			var options = new PrismOptions();
			options.Size = (UInt32)Marshal.SizeOf(options);
			var status = 0;
			var token = XRPrismInitializeLibrary(ref options, ref status);
			return status != 0 ? IntPtr.Zero : token;
		}

		public void FinalizePrism(IntPtr token)
		{
			XRPrismFinalizeLibrary(token);
		}

		/// <summary>
		/// The XRString lives only within the using block, so its pointer is handed to the native
		/// call and not kept.
		/// </summary>
		public void SetLicensePath(string filePath)
		{
			var xrStatus = -1;
			using (var licensePath = new XRString(filePath))
			{
				XRSetLicensePath(licensePath.Pointer, ref xrStatus);
			}
		}

		public void SetLicenseCustomerName(string customerName)
		{
			var xrStatus = -1;

			using (var name = new XRString(customerName))
			{
				XRSetLicenseCustomerName(name.Pointer, ref xrStatus);
			}
		}

		/// <summary>
		/// Each path goes straight to its own setter; the three calls do not depend on each other's
		/// order.
		/// </summary>
		public void SetGenericProfilesForImageExtraction(string grayscaleProfile, string rgbProfile, string cmykProfile)
		{
			XRSetGenericGrayscaleProfileForImageExtraction(grayscaleProfile);
			XRSetGenericCmykProfileForImageExtraction(cmykProfile);
			XRSetGenericRgbProfileForImageExtraction(rgbProfile);
		}

		/// <summary>
		/// The maximum count is set on the native side first, then a buffer of three doubles per
		/// color is pinned so the native call writes straight into it. With maxColorsToExtract = 5
		/// the buffer has 15 doubles, color k at indices 3k to 3k+2; slots the call leaves
		/// unwritten stay 0.0, and a count of 0 yields an empty array.
		/// </summary>
		public double[] GetLabValuesFromImage(string pathToImage, int maxColorsToExtract)
		{
			XRSetMaximumColorCountForImageExtraction(maxColorsToExtract);
			var dblArray = new double[maxColorsToExtract * 3];
			var xrStatus = -1;

			using (var xrString = new XRString(pathToImage))
			using (var pinnedArr = new PinnedObject(dblArray))
			{
				XRExtractColorsFromImage(xrString.Pointer, pinnedArr.Pointer, ref xrStatus);
			}
			// The status is handed on only after both the pin and the native string are released.
			CheckStatusForLicenseError(xrStatus);

			return dblArray;
		}

		/// <summary>
		/// Clamps to 0..255 before rounding so Convert.ToByte, which throws OverflowException
		/// outside the byte range, always gets a legal value: 300 becomes 255 and -3 becomes 0.
		/// </summary>
		private static byte ClipConvertedValueToByte(double coordValue)
		{
			var restrictedValue = Math.Min(coordValue, 255.0);
			restrictedValue = Math.Max(0.0, restrictedValue);
			return Convert.ToByte(MathEx.Round(restrictedValue, 0));
		}

		/// <summary>
		/// Gathers each XRColor's native pointer; the in count comes from inTintValues.Length and
		/// the out count from outTintValues.Length. A nonzero status returns null, otherwise one
		/// coordinate array per out tint value.
		/// </summary>
		public IList<double[]> InterpolateTints(
			XRColor[] tintColors,
			double[] inTintValues,
			double[] outTintValues)
		{
			var colorPointers = new IntPtr[tintColors.Length];
			for (var i = 0; i < tintColors.Length; i++)
			{
				colorPointers[i] = tintColors[i].Pointer;
			}
			var xrStatus = -1;
			var pColors = XRInterpolateTints(
				colorPointers,
				inTintValues,
				inTintValues.Length,
				outTintValues,
				outTintValues.Length,
				ref xrStatus);
			CheckStatusForLicenseError(xrStatus);
			if (xrStatus != 0) return null;

			var result = new List<double[]>();

			for (var i = 0; i < outTintValues.Length; i++)
			{
				// Each step reads one color pointer and then moves IntPtr.Size bytes. With three
				// out tints on a 64-bit process the reads are at offsets 0, 8 and 16; the move is
				// skipped after the last read.
				var interpolated = Marshal.ReadIntPtr(pColors);
				var lab = new XRColor(interpolated);
				result.Add(lab.Coordinates);
				if (i + 1 < outTintValues.Length)
				{
					pColors += IntPtr.Size;
				}
			}

			return result;
		}

		/// <summary>
		/// Wraps the illuminant enum and shares the spectral conversion path, asking for Lab.
		/// </summary>
		public double[] ConvertSpectralToLabWithIlluminant(
			double[] reflectances,
			IlluminantTypes illuminant,
			int observer,
			int wavelength_start,
			int delta_wavelength)
		{
			var wrapIlluminant = new XRIlluminant(illuminant);
			return ConvertSpectralWithXRIlluminant(
				reflectances,
				observer,
				wavelength_start,
				delta_wavelength,
				wrapIlluminant,
				XRColorSpace.Lab);
		}

		/// <summary>
		/// Same as the enum variant, but the illuminant is built from a sampled curve array.
		/// </summary>
		public double[] ConvertSpectralToLabWithCurve(
			double[] reflectances,
			double[] illuminant,
			int observer,
			int wavelength_start,
			int delta_wavelength)
		{
			var illumColor = new XRIlluminant(illuminant);

			return ConvertSpectralWithXRIlluminant(
				reflectances,
				observer,
				wavelength_start,
				delta_wavelength,
				illumColor,
				XRColorSpace.Lab);
		}

		/// <summary>
		/// Builds one spectral color from the reflectances with its start wavelength and step, and
		/// a color space definition for the target space carrying the illuminant. Observer 2 or 10
		/// picks an observer curve; any other value, such as the -1 from ConvertSpectralToXyz, sets
		/// none. It converts a single point with no chromatic adaptation.
		/// </summary>
		private double[] ConvertSpectralWithXRIlluminant(
			double[] reflectances,
			int observer,
			int wavelength_start,
			int delta_wavelength,
			XRIlluminant illumColor,
			XRColorSpace colorSpace)
		{
			var xrStatus = -1;
			var wrapSpectral = new XRColor(XRColorSpace.Spectral, reflectances);
			wrapSpectral.SetSpectralParams(wavelength_start, delta_wavelength);

			var wrapSpectralDef = new XRColorSpaceDefinition(colorSpace);
			wrapSpectralDef.SetColorSpaceDefinitionIlluminant(illumColor);
			switch (observer)
			{
				case 2:
					wrapSpectralDef.SetColorSpaceDefinitionObserverCurve(XRObserverType.Two);
					break;
				case 10:
					wrapSpectralDef.SetColorSpaceDefinitionObserverCurve(XRObserverType.Ten);
					break;
			}

			var conversionResult = XRConvertColorsWithColorSpaceDefinitionAndChromaticAdaptation(
				new[] { wrapSpectral.Pointer },
				1,
				illumColor.Pointer,
				wrapSpectralDef.Pointer,
				XRChromaticAdaption.None,
				ref xrStatus);
			// One input point was sent, so only the first entry of the returned pointer array is
			// read.
			var convertedColorPointer = Marshal.ReadIntPtr(conversionResult);
			var convertedColor = new XRColor(convertedColorPointer);
			CheckStatusForLicenseError(xrStatus);
			return convertedColor.Coordinates;
		}

		public double[] ConvertSpectralToLch(
			double[] reflectances,
			IlluminantTypes illuminant,
			int observer,
			int wavelength_start,
			int delta_wavelength)
		{
			var wrapIlluminant = new XRIlluminant(illuminant);

			return ConvertSpectralWithXRIlluminant(
				reflectances,
				observer,
				wavelength_start,
				delta_wavelength,
				wrapIlluminant,
				XRColorSpace.Lch);
		}

		/// <summary>
		/// Wraps the three Lab values, converts to Lch with XRConvertColor and wraps the returned
		/// pointer to read its coordinates; ConvertLchToLab runs the same path in reverse.
		/// </summary>
		public double[] ConvertLabToLch(
			double labL,
			double labA,
			double labB)
		{
			var wrapLab = new XRColor(XRColorSpace.Lab, new[] { labL, labA, labB });
			var xrStatus = -1;
			var wrapLch = new XRColor(XRConvertColor(wrapLab.Pointer, XRColorSpace.Lch, ref xrStatus));
			CheckStatusForLicenseError(xrStatus);
			return wrapLch.Coordinates;
		}

		public double[] ConvertLchToLab(
			double lchL,
			double lchC,
			double lchH)
		{
			var wrapLch = new XRColor(XRColorSpace.Lch, new[] { lchL, lchC, lchH });
			var xrStatus = -1;
			var wrapLab = new XRColor(XRConvertColor(wrapLch.Pointer, XRColorSpace.Lab, ref xrStatus));
			CheckStatusForLicenseError(xrStatus);
			return wrapLab.Coordinates;
		}

		/// <summary>
		/// Both the input and the result wrappers sit in using blocks; the length of the returned
		/// array is whatever the native spectral result holds.
		/// </summary>
		public double[] ConvertLabToSpectralWithIlluminant(
			double l,
			double a,
			double b,
			XRIlluminantType illuminantType)
		{
			using (var wrapLab = new XRColor(XRColorSpace.Lab, new[] { l, a, b }))
			{
				var xrStatus = -1;
				var colorPointer = XRConvertLabToSpectralWithIlluminant(wrapLab.Pointer, illuminantType, ref xrStatus);
				CheckStatusForLicenseError(xrStatus);
				using (var spectral = new XRColor(colorPointer))
				{
					return spectral.Coordinates;
				}
			}
		}

		/// <summary>
		/// The illuminant curve gets its start and step before the call, and the observer is fixed
		/// at Two whatever the curve.
		/// </summary>
		public double[] ConvertLabToSpectralWithIlluminantCurve(
			double l,
			double a,
			double b,
			double[] illuminantRefls,
			double spectralStart,
			double spectralStep)
		{
			using (var wrapLab = new XRColor(XRColorSpace.Lab, new[] { l, a, b }))
			{
				using (var wrapIllumCurve = new XRColor(XRColorSpace.Spectral, illuminantRefls))
				{
					wrapIllumCurve.SetSpectralParams(spectralStart, spectralStep);
					var xrStatus = -1;
					var colorPointer = XRConvertLabToSpectralWithIlluminantCurve(
						wrapLab.Pointer,
						wrapIllumCurve.Pointer,
						XRObserverType.Two,
						ref xrStatus);
					CheckStatusForLicenseError(xrStatus);
					using (var wrapSpectral = new XRColor(colorPointer))
					{
						return wrapSpectral.Coordinates;
					}
				}
			}
		}

		/// <summary>
		/// Converts into the Rgb space and clips the first three values to bytes: a result of
		/// (12.4, 260.0, -1.5) gives (12, 255, 0).
		/// </summary>
		public byte[] ConvertSpectralToSrgb(
			double[] reflectances,
			IlluminantTypes illuminant,
			int observer,
			int wavelength_start,
			int delta_wavelength)
		{
			var rgb = new byte[3];
			var wrapIlluminant = new XRIlluminant(illuminant);

			var convertedRgb = ConvertSpectralWithXRIlluminant(
				reflectances,
				observer,
				wavelength_start,
				delta_wavelength,
				wrapIlluminant,
				XRColorSpace.Rgb);

			for (var i = 0; i < 3; i++)
			{
				rgb[i] = ClipConvertedValueToByte(convertedRgb[i]);
			}
			return rgb;
		}

		/// <summary>
		/// NotSet illuminant and observer -1 mean the shared path sets no observer curve on the XYZ
		/// definition.
		/// </summary>
		public double[] ConvertSpectralToXyz(
			double[] reflectances,
			int wavelength_start,
			int wavelength_step)
		{
			var wrapIlluminant = new XRIlluminant(IlluminantTypes.NotSet);

			return ConvertSpectralWithXRIlluminant(
				reflectances,
				-1,
				wavelength_start,
				wavelength_step,
				wrapIlluminant,
				XRColorSpace.XYZ);
		}

		/// <summary>
		/// centroidNumber starts at -1 and both text buffers hold 256 characters. The Lab triple is
		/// packed into an XRColorCoord3D and pinned for the lookup. It returns true only when the
		/// status is 0, yet the out strings are always filled from the buffers and stay empty if
		/// nothing was written.
		/// </summary>
		public bool GetCentroidInformationFromLab(double labL, double labA, double labB,
			out int centroidNumber, out string centroidName, out string centroidCategory)
		{
			centroidNumber = -1;
			const int NameDescriptorLength = 256;
			var nameDescriptor = new StringBuilder(NameDescriptorLength);
			var categoryDescriptor = new StringBuilder(NameDescriptorLength);
			var xrStatus = -1;
			var labCoord = new XRColorCoord3D
			{
				coord1 = labL,
				coord2 = labA,
				coord3 = labB
			};

			using (var pinnedCoord = new PinnedObject(labCoord))
			{
				XRLookupCentroidLabWrapper(pinnedCoord.Pointer, ref centroidNumber, nameDescriptor, categoryDescriptor, ref xrStatus);
			}
			CheckStatusForLicenseError(xrStatus);
			centroidName = nameDescriptor.ToString();
			centroidCategory = categoryDescriptor.ToString();
			return xrStatus == 0;
		}

		/// <summary>
		/// The coordinates come back by value as a struct, so no pinning or native color wrapper is
		/// needed.
		/// </summary>
		public double[] GetCentroidLabColor(int centroidNumber)
		{
			var xrStatus = -1;
			var coord = XRGetCentroidLabColorWrapper(centroidNumber, ref xrStatus);
			CheckStatusForLicenseError(xrStatus);
			return coord.Coordinates;
		}

		/// <summary>
		/// Matches the signature of the nine harmony imports, so each is passed as a method group.
		/// </summary>
		private delegate XRColorCoord3D HarmonyDelegate(IntPtr inLch, ref int xrStatus);

		/// <summary>
		/// Packs L, C and h into the struct and pins it; the result is read inside the using block,
		/// so the pin covers the whole native call.
		/// </summary>
		private double[] ComputeHarmony(double lchL, double lchC, double lchH, HarmonyDelegate harmonyDelegate)
		{
			var lch = new XRColorCoord3D
			{
				coord1 = lchL,
				coord2 = lchC,
				coord3 = lchH
			};
			var xrStatus = -1;
			using (var lchPinned = new PinnedObject(lch))
			{
				var result = harmonyDelegate(lchPinned.Pointer, ref xrStatus);
				CheckStatusForLicenseError(xrStatus);
				return result.Coordinates;
			}
		}

		/// <summary>
		/// The nine public harmony methods differ only in the import they hand to ComputeHarmony.
		/// </summary>
		public double[] ComputeHueMonochromaticLowLCh(double lchL, double lchC, double lchH)
		{
			return ComputeHarmony(lchL, lchC, lchH, XRComputeHueMonochromaticLowLChWrapper);
		}

		public double[] ComputeHueMonochromaticHighLCh(double lchL, double lchC, double lchH)
		{
			return ComputeHarmony(lchL, lchC, lchH, XRComputeHueMonochromaticHighLChWrapper);
		}

		public double[] ComputeNearNeighborMinus30LCh(double lchL, double lchC, double lchH)
		{
			return ComputeHarmony(lchL, lchC, lchH, XRComputeNearNeighborMinus30LChWrapper);
		}

		public double[] ComputeNearNeighborPlus30LCh(double lchL, double lchC, double lchH)
		{
			return ComputeHarmony(lchL, lchC, lchH, XRComputeNearNeighborPlus30LChWrapper);
		}

		public double[] ComputeFarNeighborMinus150LCh(double lchL, double lchC, double lchH)
		{
			return ComputeHarmony(lchL, lchC, lchH, XRComputeFarNeighborMinus150LChWrapper);
		}

		public double[] ComputeFarNeighborPlus150LCh(double lchL, double lchC, double lchH)
		{
			return ComputeHarmony(lchL, lchC, lchH, XRComputeFarNeighborPlus150LChWrapper);
		}

		public double[] ComputeTriadicMinusLCh(double lchL, double lchC, double lchH)
		{
			return ComputeHarmony(lchL, lchC, lchH, XRComputeTriadicMinusLChWrapper);
		}

		public double[] ComputeTriadicPlusLCh(double lchL, double lchC, double lchH)
		{
			return ComputeHarmony(lchL, lchC, lchH, XRComputeTriadicPlusLChWrapper);
		}

		public double[] ComputeComplementaryLch(double lchL, double lchC, double lchH)
		{
			return ComputeHarmony(lchL, lchC, lchH, XRComputeComplementaryLchWrapper);
		}

		/// <summary>
		/// Returns the native engine handle even after a nonzero status, once the status has gone
		/// to CheckStatusForLicenseError. The caller owns the handle, reads results with
		/// GetVarianceValue and ends it with ReleaseVarianceEngine.
		/// </summary>
		public IntPtr CreateVarianceEngine(
			double[] baseRefls,
			double[] mixRefls,
			string labProfilePath,
			string deviceProfilePath,
			ref int mixSteps)
		{
			// Both intents are absolute colorimetric.
			var intents = new int[] { RenderingIntentAbsoluteColorimetric, RenderingIntentAbsoluteColorimetric };
			var xrStatus = -1;
			using (var wrapLabProfile = new XRString(labProfilePath))
			using (var wrapDevProfile = new XRString(deviceProfilePath))
			{
				var enginePointer = XRVarianceCreateEngine(
					baseRefls,
					mixRefls,
					VarianceDeltaE,
					wrapLabProfile.Pointer,
					wrapDevProfile.Pointer,
					intents,
					ref mixSteps,
					ref xrStatus);

				CheckStatusForLicenseError(xrStatus);
				return enginePointer;
			}
		}

		/// <summary>
		/// A new array of LogoReflectanceCount doubles per call; a double[] is blittable, so the
		/// runtime pins it for the call and the native writes land in the returned array.
		/// </summary>
		public double[] GetVarianceValue(IntPtr enginePointer, int index)
		{
			var variance = new double[LogoReflectanceCount];
			var xrStatus = -1;
			XRVarianceGet(enginePointer, index, variance, ref xrStatus);
			CheckStatusForLicenseError(xrStatus);
			return variance;
		}

		/// <summary>
		/// Ends the life of a handle from CreateVarianceEngine; GetVarianceValue takes handles only
		/// from before this call.
		/// </summary>
		public void ReleaseVarianceEngine(IntPtr enginePointer)
		{
			XRVarianceRelease(enginePointer);
		}

		/// <summary>
		/// The returned native string is wrapped in XRString and its Value is read inside the using
		/// block.
		/// </summary>
		public string GetDefaultDisplayProfilePath()
		{
			var xrStatus = -1;
			var pinnedPath = XRDisplayProfileGetDefaultPath(ref xrStatus);
			CheckStatusForLicenseError(xrStatus);
			using (var path = new XRString(pinnedPath))
			{
				return path.Value;
			}
		}

		/// <summary>
		/// A null native pointer returns null before any XRString is built; otherwise this reads
		/// the string like the default path.
		/// </summary>
		public string GetDisplayProfileGetPathByDisplayIndex(int displayIndex)
		{
			var xrStatus = -1;
			var pinnedPath = XRDisplayProfileGetPathWithMonitorIndex(displayIndex, ref xrStatus);
			CheckStatusForLicenseError(xrStatus);
			if (pinnedPath == IntPtr.Zero)
			{
				return null;
			}
			using (var path = new XRString(pinnedPath))
			{
				return path.Value;
			}
		}

		/// <summary>
		/// The buffer holds 1024 characters and the machine name is null. A false return raises
		/// Win32Exception with the last Win32 error code, so callers get an exception rather than
		/// an empty path.
		/// </summary>
		public string GetSystemProfilePath()
		{
			UInt32 dwSize = 1024;
			StringBuilder lpszColorDir = new StringBuilder((Int32)dwSize);

			Boolean success = GetColorDirectory(null, lpszColorDir, ref dwSize);
			if (success == false)
			{
				Int32 errorCode = Marshal.GetLastWin32Error();
				throw new Win32Exception(errorCode);
			}
			return lpszColorDir.ToString();
		}

		/// <summary>
		/// Packs both Lab triples into structs and pins both for the delegate's native call; the
		/// status is handed on and the value returned before the pins are released.
		/// </summary>
		private double CalculateDeltaE(double l1, double a1, double b1, double l2, double a2, double b2, CalculateDeltaEDelegate calculateDeltaEDelegate)
		{
			var deviceCoords1 = new XRColorCoord3D
			{
				coord1 = l1,
				coord2 = a1,
				coord3 = b1
			};
			var deviceCoords2 = new XRColorCoord3D
			{
				coord1 = l2,
				coord2 = a2,
				coord3 = b2
			};
			var xrStatus = -1;
			using (var pinnedLab1 = new PinnedObject(deviceCoords1))
			using (var pinnedLab2 = new PinnedObject(deviceCoords2))
			{
				var deltaE = calculateDeltaEDelegate(pinnedLab1, pinnedLab2, ref xrStatus);
				CheckStatusForLicenseError(xrStatus);
				return deltaE;
			}
		}

		public delegate double CalculateDeltaELabCHDelegate(double l1, double a1, double b1, double l2, double a2, double b2);
		private static double CalculateDeltaEFromPinned(PinnedObject pinnedLab1, PinnedObject pinnedLab2, ref int xrStatus)
		{
			return XRCalculateDeltaEWrapper(pinnedLab1.Pointer, pinnedLab2.Pointer, ref xrStatus);
		}
		/// <summary>
		/// The plain delta E delegate is cached statically, whereas the weighted variants build a
		/// new lambda per call because each captures its own constants.
		/// </summary>
		public double CalculateDeltaELabCH(double l1, double a1, double b1, double l2, double a2, double b2)
		{
			if (calculateDeltaEDelegate == null)
			{
				calculateDeltaEDelegate = CalculateDeltaEFromPinned;
			}
			return CalculateDeltaE(l1, a1, b1, l2, a2, b2, calculateDeltaEDelegate);
		}

		/// <summary>
		/// Forwards the three weighting constants kL, kC and kH to the native CIE94 calculation.
		/// </summary>
		public double CalculateDeltaE94(double l1, double a1, double b1, double l2, double a2, double b2, double lConstant, double cConstant, double hConstant)
		{
			return CalculateDeltaE(l1, a1, b1, l2, a2, b2, (PinnedObject pinnedLab1, PinnedObject pinnedLab2, ref int xrStatus) => XRCalculateDeltaE94WithLchWrapper(pinnedLab1.Pointer, pinnedLab2.Pointer, lConstant, cConstant, hConstant, ref xrStatus));
		}

		/// <summary>
		/// The CMC import takes only the lightness and chroma weights, so no hue constant is
		/// passed.
		/// </summary>
		public double CalculateDeltaECMC(double l1, double a1, double b1, double l2, double a2, double b2, double lConstant, double cConstant)
		{
			return CalculateDeltaE(l1, a1, b1, l2, a2, b2, (PinnedObject pinnedLab1, PinnedObject pinnedLab2, ref int xrStatus) => XRCalculateDeltaECMCWrapper(pinnedLab1.Pointer, pinnedLab2.Pointer, lConstant, cConstant, ref xrStatus));
		}

		/// <summary>
		/// Forwards all three weighting constants to the native CIE2000 calculation.
		/// </summary>
		public double CalculateDeltaE2000(double l1, double a1, double b1, double l2, double a2, double b2, double lConstant, double cConstant, double hConstant)
		{
			return CalculateDeltaE(l1, a1, b1, l2, a2, b2, (PinnedObject pinnedLab1, PinnedObject pinnedLab2, ref int xrStatus) => XRCalculateDeltaE2000LabWrapper(pinnedLab1.Pointer, pinnedLab2.Pointer, lConstant, cConstant, hConstant, ref xrStatus));
		}

		/// <summary>
		/// numPoints and the status start at -1 and are written by the native call. A nonzero
		/// status returns an empty list; otherwise numPoints color pointers are read in turn, so 4
		/// points on a 64-bit process means reads at offsets 0, 8, 16 and 24.
		/// </summary>
		public List<double[]> GetDisplayTargetRgbValues()
		{
			var numPoints = -1;
			var xrStatus = -1;
			var rgbValuesArrayPointer = XRDisplayTargetCreate(ref numPoints, ref xrStatus);
			CheckStatusForLicenseError(xrStatus);
			var colorRgbValues = new List<double[]>();
			if (xrStatus == 0)
			{
				for (var i = 0; i < numPoints; i++)
				{
					var xrPointerNumber = Marshal.ReadIntPtr(rgbValuesArrayPointer);
					var xrArray = new XRColor(xrPointerNumber);
					var coords = xrArray.Coordinates;
					colorRgbValues.Add(coords);
					// Moving past the last element only changes the local pointer; it is not read
					// again.
					rgbValuesArrayPointer += IntPtr.Size;
				}
			}

			return colorRgbValues;
		}
		#endregion Interop Functions

	}
	// ReSharper restore InconsistentNaming
}
