/*
 * Declares the display count, the primary display index and a name lookup that takes a default
 * name format string.
 */
namespace WelroLio.Core.Models
{
    public interface IDisplayListModel
    {
        int DisplayCount { get; }
        int PrimaryDisplayIndex { get; }
        string GetDisplayName(int displayIndex, string defaultNameFormat);
    }
}
