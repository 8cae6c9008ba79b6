/*
 * Skinned tool window whose constructor only loads its markup-defined content.
 */
using System.Windows.Controls;

namespace WelroLio.UI.Dialogs
{
    public partial class Library3DBookDialog : SkinnedToolWindow
    {
        public Library3DBookDialog()
        {
            InitializeComponent();
        }
    }
}
