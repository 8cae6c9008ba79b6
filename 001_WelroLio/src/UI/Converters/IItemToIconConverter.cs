/*
 * A WPF value converter that adds a one-argument Convert returning a BitmapImage.
 */
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace WelroLio.UI.Converters
{
    public interface IItemToIconConverter : IValueConverter
    {
        BitmapImage Convert(object value);
    }
}
