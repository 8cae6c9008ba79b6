/*
 * Takes key down and key up events and exposes the resulting SelectionDirection.
 */
using System.Windows.Input;

namespace WelroLio.UI.Controls
{
    public interface IColorGridKeyTracker
    {
        void ProcessKeyDown(Key key);
        void ProcessKeyUp(Key key);
        SelectionDirections SelectionDirection { get; }
    }
}
