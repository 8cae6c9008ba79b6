using System.Windows;
using System.Windows.Media;

namespace WelroLio.UI.Core
{
    /// <summary>
    /// The methods chain by their parameters: GetScreenPointFromPoint, then GetScreenSizeFromPoint,
    /// GetScreenRelativePoint and GetScreenSpillover. For example, on a screen 1920 wide and 1080
    /// high, a relative point at X 1950 and Y 500 gives extraX 30 and extraY 0.
    /// </summary>
    public interface IPointToScreenUtility
    {
        /// <summary>
        /// Converts a <paramref name="relativePoint"/> to screen coordinates relative to a given visual.
        /// </summary>
        /// <param name="relativePoint">Point coordinates relative to a visual.</param>
        /// <param name="relativeTo">Visual that the point is relative to.</param>
        /// <returns>Point coordinates converted to screen coordinates.</returns>
        Point GetScreenPointFromPoint(Point relativePoint, Visual relativeTo);

        /// <summary>
        /// Determines the dimensions of the screen on which a given point lies.
        /// </summary>
        /// <param name="screenPoint">Point in screen coordinates.</param>
        /// <returns>Rectangle converted from point coordinates.</returns>
        Rect GetScreenSizeFromPoint(Point screenPoint);

        /// <summary>
        /// Get screen coordinates of a given point relative to its screen.
        /// </summary>
        /// <param name="screenPoint">Point in screen coordinates.</param>
        /// <param name="screenSize">Screen size of a given point.</param>
        Point GetScreenRelativePoint(Point screenPoint, Rect screenSize);

        /// <summary>
        /// Determine if the given screen coordinate is off-screen on the X or Y axis by how much
        /// and return it in the extraX or extraY parameters.
        /// </summary>
        /// <param name="relativeScreenPoint">Screen coordinates.</param>
        /// <param name="screenSize">Screen size relative to the screen coordinates.</param>
        /// <param name="extraX">Extra amount off-screen in the X direction. Will be zero if on screen in the X direction.</param>
        /// <param name="extraY">Extra amount off-screen in the Y direction. Will be zero if on screen in the Y direction.</param>
        void GetScreenSpillover(Point relativeScreenPoint, Rect screenSize, out double extraX, out double extraY);
    }
}
