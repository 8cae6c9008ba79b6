/*
 * Looks up WPF bitmap images and icon frames by name. The image can come from the calling
 * assembly, from an Assembly object or from an assembly named by a string.
 */
using System.Reflection;
using System.Windows.Media.Imaging;

namespace WelroLio.Core.Utility
{
	/*=========================================================================*/

	public interface IImageCache
	{
		BitmapImage GetImage(string imageRelativePath, string imageName);
		BitmapImage GetImage(string imageName);
		/// <summary>
		/// This needs its own name because C# cannot declare two GetImage overloads with the same
		/// (string, string) parameter types.
		/// </summary>
		BitmapImage GetImageFromCallingAssembly(string imageRelativePath, string imageName);
		BitmapImage GetImageFromCallingAssembly(string imageName);
		BitmapImage GetImage(Assembly imageSourceAssembly, string imageRelativePath, string imageName);
		BitmapImage GetImage(string imageSourceAssemblyName, string imageRelativePath, string imageName);
		BitmapFrame GetIcon(string iconName);
		BitmapFrame GetIconFromCallingAssembly(string iconSourcePrefix, string iconName);
	}
}
