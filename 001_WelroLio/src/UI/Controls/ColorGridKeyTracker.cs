/*
 * Remembers which arrow key direction is currently held so that repeated selection steps can be
 * driven from it. A key-down sets the direction and the matching key-up clears it. Only one
 * direction is stored, and keys other than the four arrows leave it unchanged.
 */
using System.Windows.Input;

namespace WelroLio.UI.Controls
{
    public class ColorGridKeyTracker : IColorGridKeyTracker
    {

        private SelectionDirections _selectionDirection = SelectionDirections.None;

        #region IColorGridKeyTracker Members

        /// <summary>
        /// The latest arrow key pressed always replaces the stored direction. For example, holding
        /// Up and then pressing Right makes the direction Right.
        /// </summary>
        public void ProcessKeyDown(Key key)
        {
            switch (key)
            {
                case Key.Left:
                    _selectionDirection = SelectionDirections.Left;
                    break;
                case Key.Up:
                    _selectionDirection = SelectionDirections.Up;
                    break;
                case Key.Right:
                    _selectionDirection = SelectionDirections.Right;
                    break;
                case Key.Down:
                    _selectionDirection = SelectionDirections.Down;
                    break;
            }
        }

        /// <summary>
        /// Releasing a key clears the direction only when it is the stored one. For example, after
        /// Up down, Right down, Up up, the direction stays Right. After Up down, Right down, Right
        /// up, it becomes None even though Up is still down.
        /// </summary>
        public void ProcessKeyUp(Key key)
        {
            switch (key)
            {
                case Key.Left:
                    if (_selectionDirection == SelectionDirections.Left)
                    {
                        _selectionDirection = SelectionDirections.None;
                    }
                    break;
                case Key.Up:
                    if (_selectionDirection == SelectionDirections.Up)
                    {
                        _selectionDirection = SelectionDirections.None;
                    }
                    break;
                case Key.Right:
                    if (_selectionDirection == SelectionDirections.Right)
                    {
                        _selectionDirection = SelectionDirections.None;
                    }
                    break;
                case Key.Down:
                    if (_selectionDirection == SelectionDirections.Down)
                    {
                        _selectionDirection = SelectionDirections.None;
                    }
                    break;
            }
        }

        /// <summary>
        /// Reads None when no arrow press is recorded or the recorded one has been released.
        /// </summary>
        public SelectionDirections SelectionDirection
        {
            get { return _selectionDirection; }
        }

        #endregion
    }
}
