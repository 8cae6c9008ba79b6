/*
 * A view contract that raises parameterless events when the cover name is double-clicked or the
 * cover image is clicked.
 */
using System;

using WelroLio.UI.Views;

namespace WelroLio.UI.Controls
{
    public interface IPaletteCoverView : IModelReferencingControl
    {
        event Action CoverNameDoubleClicked;
        event Action CoverImageClicked;
    }
}
