/*
 * A WPF value converter whose image lookup is configured through a settable assembly name and
 * relative path.
 */
using System.Windows.Data;

namespace WelroLio.UI.Converters
{
    public interface IPathToImageConverter : IValueConverter
    {
        string ImageSourceAssemblyName { get; set; }
        string ImageRelativePath { get; set; }
    }
}
