/*
 * Turns window dragging on or off, and must also support disposal.
 */
using System;

namespace WelroLio.UI.DnD
{
    public interface IWindowDragManager : IDisposable 
    {
       void ActivateDragging();
       void DeactivateDragging();
    }
}
