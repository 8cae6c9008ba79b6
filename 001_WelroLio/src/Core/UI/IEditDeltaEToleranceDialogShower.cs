/*
 * Declares a bool-returning dialog that edits a given DeltaETolerance under an owner Window.
 * AppDialogShower is passed to the InjectByDefaultUsing attribute.
 */
using System.Windows;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;

using WelroLio.UI.Core;
namespace WelroLio.Core.UI
{
    [InjectByDefaultUsing(typeof(AppDialogShower))]
    public interface IEditDeltaEToleranceDialogShower
    {
        bool ShowEditDeltaEToleranceDialog(Window ownerWindow, DeltaETolerance deltaETolerance);
    }
}
