/*
 * Declares the three routed commands that DeltaECommandHandler binds on its window; each is
 * identified by its name and by DeltaECommands as the owner type.
 */
using System.Windows.Input;

namespace WelroLio.UI.Command
{
    public static class DeltaECommands
    {
        public static readonly RoutedCommand AddDeltaEToleranceCommand = new RoutedCommand("AddDeltaETolerance", typeof(DeltaECommands));
        public static readonly RoutedCommand RemoveDeltaEToleranceCommand = new RoutedCommand("RemoveDeltaETolerance", typeof(DeltaECommands));
        public static readonly RoutedCommand EditDeltaEToleranceCommand = new RoutedCommand("EditDeltaETolerance", typeof(DeltaECommands));
    }
}
