/*
 * Wraps a native Prism illuminant, created either from caller-supplied spectral values or from a
 * standard illuminant type. The custom path first builds a spectral XRColor and hands its pointer
 * to Prism. The standard path maps the app's IlluminantTypes onto XRIlluminantType first. Either
 * constructor throws if no usable handle comes back, and OnDispose releases the handle.
 */
using System;
using System.Runtime.InteropServices;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Interop
{
	public class XRIlluminant : XRPrismObjectBase, IXRIlluminant
	{
		#region PInvoke methods

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr XRIlluminantCreateForCustom(IntPtr illum, ref int xrStatus);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr XRIlluminantCreateForStandard(XRIlluminantType type, ref int xrStatus);

		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void XRIlluminantRelease(IntPtr illum);

		#endregion

		#region Constructors

		public XRIlluminant(double[] illuminant) : base(IntPtr.Zero, true)
		{
			// The raw array is wrapped as a Spectral-space color, because the native
			// custom-illuminant call takes a color handle rather than a plain array.
			var xrIlluminant = new XRColor(XRColorSpace.Spectral, illuminant);
			var xrStatus = -1;
			Pointer = XRIlluminantCreateForCustom(xrIlluminant.Pointer, ref xrStatus);

			// Only a zero pointer counts as failure in this constructor; the status value is not
			// consulted.
			if (Pointer == IntPtr.Zero)
			{
				throw new InteropObjectCreationException("Unable to create interop object (XRIlluminant) using the external create method.");
			}
		}

		public XRIlluminant(IlluminantTypes illuminantType) : base(IntPtr.Zero, true)
		{
			var xrStatus = -1;
			var xrIlluminantType = IlluminantTypeToXRIlluminantType(illuminantType);
			Pointer = XRIlluminantCreateForStandard(xrIlluminantType, ref xrStatus);

			// Success here needs both a non-zero handle and a status of exactly 0, so the initial
			// -1 left untouched also fails.
			if (Pointer == IntPtr.Zero || xrStatus != 0)
			{
				throw new InteropObjectCreationException("Unable to create interop object (XRIlluminant) using the external create method.");
			}
		}

		#endregion

		#region Utility methods

		/// <summary>
		/// Mapping is one-to-one by name, and Custom maps to XRIlluminantType.Custom even though it
		/// is passed to the standard create call.
		/// </summary>
		private XRIlluminantType IlluminantTypeToXRIlluminantType(IlluminantTypes illuminantType)
		{
			switch (illuminantType)
			{
				case IlluminantTypes.Custom:
					return XRIlluminantType.Custom;

				case IlluminantTypes.D55:
					return XRIlluminantType.D55;

				case IlluminantTypes.D65:
					return XRIlluminantType.D65;

				case IlluminantTypes.D75:
					return XRIlluminantType.D75;

				case IlluminantTypes.A:
					return XRIlluminantType.A;

				case IlluminantTypes.E:
					return XRIlluminantType.E;

				case IlluminantTypes.F2:
					return XRIlluminantType.F2;

				case IlluminantTypes.F3:
					return XRIlluminantType.F3;

				case IlluminantTypes.F7:
					return XRIlluminantType.F7;

				case IlluminantTypes.F9:
					return XRIlluminantType.F9;

				case IlluminantTypes.F10:
					return XRIlluminantType.F10;

				case IlluminantTypes.F11:
					return XRIlluminantType.F11;

				case IlluminantTypes.F12:
					return XRIlluminantType.F12;

				// Any value without its own case above becomes D50.
				default:
					return XRIlluminantType.D50;
			}
		}

		protected override void OnDispose()
		{
			XRIlluminantRelease(Pointer);
		}
		#endregion
	}
}
