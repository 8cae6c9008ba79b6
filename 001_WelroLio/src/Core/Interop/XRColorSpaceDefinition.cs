/*
 * Wraps a native Prism color space definition. The constructor picks one of four native create
 * functions by color space, and the instance then holds that handle until OnDispose releases it.
 * The two setters pass the handle to Prism along with a status variable, and that status is then
 * checked by CheckStatusForLicenseError.
 */
using System;
using System.Runtime.InteropServices;

namespace WelroLio.Core.Interop
{
	public class XRColorSpaceDefinition : XRPrismObjectBase, IXRColorSpaceDefinition
	{
		#region Constructors

		public XRColorSpaceDefinition(XRColorSpace colorSpace) : base(IntPtr.Zero, true)
		{
			// A value with no case makes no native call, so the check below throws as long as
			// Pointer still holds zero.
			switch (colorSpace)
			{
				case XRColorSpace.Lab:
					Pointer = XRCreateD502degLabColorSpaceDefinition();
					break;
				case XRColorSpace.Lch:
					Pointer = XRCreateD502degLchColorSpaceDefinition();
					break;
				case XRColorSpace.XYZ:
					Pointer = XRCreateD502degXYZColorSpaceDefinition();
					break;
				case XRColorSpace.Rgb:
					Pointer = XRCreate_sRGB_ColorSpaceDefinition();
					break;
			}

			// A zero handle from the native create call means creation failed, so it is turned
			// into an exception instead of yielding an unusable object.
			if (Pointer == IntPtr.Zero)
			{
				throw new InteropObjectCreationException("Unable to create interop object (XRColorSpaceDefiniton) using the external create method.");
			}
		}

		#endregion

		#region Prism Native DLL imports

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr XRCreateD502degLabColorSpaceDefinition();

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr XRCreateD502degLchColorSpaceDefinition();

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr XRCreateD502degXYZColorSpaceDefinition();

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr XRCreate_sRGB_ColorSpaceDefinition();

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void XRColorSpaceDefinitionRelease(IntPtr colorSpaceDef);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void XRSetColorSpaceDefinitionIlluminant(IntPtr colorSpaceDef, IntPtr illuminant, ref int xrStatus);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void XRSetColorSpaceDefinitionObserverCurve(IntPtr colorSpaceDef, int observerType, ref int xrStatus);

		#endregion

		#region Public methods

		/// <summary>
		/// Performs the disposal operation.
		/// </summary>
		protected override void OnDispose()
		{
			XRColorSpaceDefinitionRelease(Pointer);
		}

		public void SetColorSpaceDefinitionIlluminant(XRIlluminant illuminant)
		{
			// The status starts at -1, so a native call that never writes it does not look like a
			// success of 0.
			var xrStatus = -1;
			// The illuminant must be non-null and still hold its native handle, because only its
			// Pointer crosses to Prism.
			XRSetColorSpaceDefinitionIlluminant(Pointer, illuminant.Pointer, ref xrStatus);
			CheckStatusForLicenseError(xrStatus);
		}

		public void SetColorSpaceDefinitionObserverCurve(XRObserverType observer)
		{
			var xrStatus = -1;
			// The enum is passed as its integer value, so XRObserverType's numbers must line up
			// with the observer codes Prism expects.
			XRSetColorSpaceDefinitionObserverCurve(Pointer, (int)observer, ref xrStatus);
			CheckStatusForLicenseError(xrStatus);
		}

		#endregion
	}
}
