/*
 * Wraps the WPF Clipboard in an injectable singleton, so callers can put data on it and test for
 * or read data by type.
 */
using WelroLio.Core.Config;
using System.Windows;

namespace WelroLio.Core.UI
{
    [InjectedSingleton]
    public class ClipboardUtility : IClipboardUtility
    {
        public void SetClipboardData(object value)
        {
            // Passing false means the data is not kept on the clipboard after the application
            // exits.
            Clipboard.SetDataObject(value, false);
        }

        public bool HasClipboardDataOfType<T>()
        {   
            IDataObject data = Clipboard.GetDataObject();
            if (data == null)
            {
                return false;
            }
            bool hasData = data.GetDataPresent(typeof(T));
            return hasData;
        }

        public T GetClipboardDataOfType<T>()
        {   
            IDataObject data = Clipboard.GetDataObject();
            if (data == null)
            {
                return default(T);
            }
            T tData = (T)data.GetData(typeof(T));
            return tData;
        }
    }
}
