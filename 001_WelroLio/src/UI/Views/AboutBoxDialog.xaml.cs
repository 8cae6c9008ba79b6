/*
 * Window code-behind whose only behavior beyond setup is loading license text from a stream, in a
 * caller-named format, into its text box selection.
 */
using System.IO;

namespace WelroLio.UI.Views
{
    public partial class AboutBoxDialog : ModelReferencingWindowBase, IAboutBoxView
    {
        public AboutBoxDialog()
        {
            InitializeComponent();
        }

        public void SetEulaText(Stream stream, string streamFormat)
        {
            _eulaText.Selection.Load(stream, streamFormat);
        }

    }
}
