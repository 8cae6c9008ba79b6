/*
 * Abstracts the element members that the UI code uses: data context, dispatcher, command bindings,
 * cursor, the Loaded event and the four drag-and-drop events.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace WelroLio.UI.Core
{
    public interface IFrameworkElement : IInputElement
    {
        event RoutedEventHandler Loaded;
   
        object DataContext { get; set; }
        /// <summary>
        /// Exposing the Dispatcher lets callers marshal work onto the element's own UI thread.
        /// </summary>
        Dispatcher Dispatcher { get; }
        CommandBindingCollection CommandBindings { get; }
        Cursor Cursor { get; set; }
        
        #region Events

        event DragEventHandler DragEnter;
        event DragEventHandler DragOver;
        event DragEventHandler DragLeave;
        event DragEventHandler Drop;

        #endregion Events
    }
}
