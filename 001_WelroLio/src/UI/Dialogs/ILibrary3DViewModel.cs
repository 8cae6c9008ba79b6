/*
 * Has the same four members as ILibrary3DModel, without its event, change notification or
 * disposal.
 */
using System.Collections.Generic;
using System.Windows.Media;
using ColorPickerLib;

namespace WelroLio.UI.Dialogs
{
    public interface ILibrary3DViewModel
    {
        IList<ColorInfo> ColorInfoList { get; }
        int SelectedColorIndex { get; set; }
        string Title { get; }
        Color BackColor { get; }
    }
}
