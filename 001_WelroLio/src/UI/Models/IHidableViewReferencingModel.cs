/*
 * A view-referencing model with a settable view visibility flag and an event for its changes.
 */
using System;

namespace WelroLio.UI.Models
{
    public interface IHidableViewReferencingModel : IViewReferencingModel
    {
        event Action IsViewVisibleChanged;
        bool IsViewVisible { get; set; }
    }
}
