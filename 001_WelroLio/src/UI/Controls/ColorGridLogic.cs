using System.Linq;
using WelroLio.Core;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.UI.Core;

namespace WelroLio.UI.Controls
{
  [InjectedSingleton]
  public class ColorGridLogic : IColorGridLogic
  {
    /// <summary>
    /// One shared instance marks the placeholder, so IndexOf finds it by reference and only one
    /// placeholder can sit in a palette at a time.
    /// </summary>
    public static readonly IColor NullColor = new Color();

    public int LastPlaceholderIndex { get; private set; }

    /// <summary>
    /// Returns true only when the placeholder was inserted or moved. An index of -1 means the drag
    /// is past every colour, so the placeholder goes to the end.
    /// </summary>
    public bool UpdateDragPlaceholder(IPalette palette, int dragOverColorIndex)
    {
      // lock the palette to prevent an exception from being thrown when just after a placeholder is inserted, the palette is added to.  This will be a very desirable occurrence during drags.
      // we lock during a drag, because we don't want a palette locked at all times, to prevent the add to palette methods from locking up.
      // I'm not ideal with this solution, but it seems effective enough for now.  After all, as all changes in the colors collection will occur on the main thread, we only need to worry when we are dragging.
      lock (palette)
      {
        var prevPlaceholderLoc = palette.Colors.IndexOf(NullColor);
        // no color was found if the current index is our place placeholder.
        var curPlaceholderLoc = dragOverColorIndex == -1 ? palette.Colors.Count : dragOverColorIndex;

        // do not change position of placeholder if placed at the last position
        if (palette.Colors.Count > 0
            && prevPlaceholderLoc == palette.Colors.Count - 1
            && dragOverColorIndex == -1)
        {
          // Already last and still past the end: keeping it here stops Count from pointing one
          // slot beyond it and moving it on every drag-over event.
          curPlaceholderLoc = prevPlaceholderLoc;
        }

        if (prevPlaceholderLoc == curPlaceholderLoc)
        {
          LastPlaceholderIndex = prevPlaceholderLoc;
          return false;
        }

        if (prevPlaceholderLoc > -1)
          palette.Colors.RemoveAt(prevPlaceholderLoc);

        // Removing the old placeholder shortens the list by one. For example, with Count 5 and a
        // target of 5, the removal leaves Count 4, so the insert index becomes 4.
        if (curPlaceholderLoc > palette.Colors.Count)
          curPlaceholderLoc--;

        palette.Colors.Insert(curPlaceholderLoc, NullColor);
        LastPlaceholderIndex = curPlaceholderLoc;

        return true;
      }
    }
  }
}
