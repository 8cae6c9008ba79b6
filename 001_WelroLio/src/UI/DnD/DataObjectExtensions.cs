/*
 * Typed wrappers over IDataObject that key drag data by its CLR type, plus a classifier for what a
 * drag carries.
 */
using System.Windows;

namespace WelroLio.UI.DnD
{
    public static class DataObjectExtensions
    {
        public static bool IsDataPresent<T>(this IDataObject dragObject)
        {
            return dragObject.GetDataPresent(typeof(T));
        }

        public static T GetData<T>(this IDataObject dragObject)
        {
            // Throws an invalid cast exception if the stored object is not a T.
            return (T)dragObject.GetData(typeof(T));
        }

        /// <summary>
        /// Checks presence first, so a missing type yields false and default(T) instead of a failed
        /// cast.
        /// </summary>
        public static bool TryGetData<T>(this IDataObject dragObject, out T result)
        {
            if (IsDataPresent<T>(dragObject))
            {
                result = GetData<T>(dragObject);
                return true;
            }
            result = default(T);
            return false;
        }

        /// <summary>
        /// The kind of payload a drag carries: colours, then tree items, then (when asked) dropped files.
        /// </summary>
        public static DragDataFormats GetDataFormat(this IDataObject dragObject, bool includeFilepath)
        {
            if (IsDataPresent<ColorDragData>(dragObject))
                return DragDataFormats.ColorData;
            if (IsDataPresent<ItemDragData>(dragObject))
                return DragDataFormats.ItemData;
            // File drops are recognised only when the caller asks, so callers that take no files
            // see them as Unrecognized.
            if (includeFilepath && dragObject.GetDataPresent(DataFormats.FileDrop))
                return DragDataFormats.FileData;
            return DragDataFormats.Unrecognized;
        }
    }
}
