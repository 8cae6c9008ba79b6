using System.Collections.Generic;
using WelroLio.Core;
using WelroLio.Core.ColorObjects;
using WelroLio.UI.Core;

namespace WelroLio.UI.Controls
{
  /// <summary>
  /// Represents a UI grid row of a palette or color group's colors.  Immutable, representing a snapshot created when a row is created.
  /// </summary>
  [IsImmutable]
  public class ColorGridRow : NotifyPropertyChangedBase, IColorGridRow
  {
    private IList<IColor> _colors;

    public ColorGridRow(IColorPage colorPage)
    {
      // The colours are copied, so later changes to the page's collection do not show up in this
      // row.
      _colors = new List<IColor>(colorPage.Colors);
    }

    public IList<IColor> Colors
    {
      get { return _colors; }
    }

    public void NotifyColorChanged()
    {
      // A new list instance makes bindings see a changed reference and refresh, and the row never
      // alters a list it has handed out.
      _colors = new List<IColor>(_colors);
      NotifyPropertyChanged("Colors");
    }
  }
}
