/*
 * Adds horizontal and vertical DPI, conversions between pixel sizes and device-independent sizes,
 * screen-bounds checks and a theme flag to the display index it inherits.
 */
using System.Windows;
using System.Windows.Media;

namespace WelroLio.Core.Utility
{
	public interface IDisplayInfoModel : ICurrentDisplayIndexProvider
	{
		double DpiX { get; }
		double DpiY { get; }

		double ConvertWidthToDIWidth(double width);
		double ConvertHeightToDIHeight(double height);
		double ConvertDIWidthToWidth(double width);
		double ConvertDIHeightToHeight(double height);
		double CheckWidthForScreenBounds(double desiredWidth);
		double CheckHeightForScreenBounds(double desiredHeight);

		/// <summary>
		/// Takes a WPF Visual. In WPF one device-independent unit is 1/96 inch, so at a DpiX of 144
		/// one unit spans 1.5 pixels.
		/// </summary>
		void SetDpiUsingWpfVisual(Visual visual);
		void SetCurrentDisplayIndexFromCoords(double leftX, double topY, double width);
		bool IsThemeActive { get; }
	}
}
