/*
 * An about box window that loads its EULA text from a stream in a named format.
 */
using System.IO;

using WelroLio.UI.Core;

namespace WelroLio.UI.Views
{
    public interface IAboutBoxView : IModelReferencingWindow
    {
        void SetEulaText(Stream stream, string streamFormat);
    }
}
