/*
 * Describes a customizable save dialog: default file name, folder, title and save-button label,
 * appended filters, and an extra button. Its click event passes the selected filter's description
 * and extensions plus a userData object. ShowDialog takes an owner and userData, and results come
 * back through ResultPath and ResultFilter.
 */
using System.Windows;

namespace WelroLio.UI.Interop
{
    public delegate void ExtraButtonClickedEvent(string selectedFilterDescription, string[] selectedFilterExtensionList, object userData);

    public interface ICustomSaveView
    {
        string DefaultFileName { get; set; }
        string DefaultFolder { get; set; }
        string DefaultDialogTitle { get; set; }
        string DefaultSaveButtonLabel { get; set; }

        string ExtraButtonTitle { get; set; }

        event ExtraButtonClickedEvent ExtraButtonClicked;

        void AppendFilter(string name, string[] extensions, string defaultExt);

        int DefaultFilterIndex { get; set; }

        bool ShowDialog(Window owner, object userData);

        string ResultPath { get; }
        string ResultFilter { get; }
    }
}
