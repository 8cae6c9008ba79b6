/*
 * Declares an app entry with a settable name and image and a read-only executable path.
 */
using System.Windows.Media.Imaging;

namespace WelroLio.Core.ItemObjects
{
    public interface IProfileApp
    {
        string Name { get; set; }
        string PathToExecutable { get; }
        BitmapSource Image { get; set; }
    }
}
