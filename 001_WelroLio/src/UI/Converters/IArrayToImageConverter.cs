/*
 * Adds no members to IValueConverter; only its type sets it apart.
 */
using System.Windows.Data;

namespace WelroLio.UI.Converters
{
    public interface IArrayToImageConverter : IValueConverter
    {
    }
}
