/*
 * An IValueConverter with no members of its own; only its type differs.
 */
using System.Windows.Data;

namespace WelroLio.UI.Converters
{
    public interface IImageToStretchConverter : IValueConverter
    {
    }
}
