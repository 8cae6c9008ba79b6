/*
 * Creates command handlers through the injection container for a window: five handlers for
 * RegisterAllCommands, and a palette and item pair for the relation and browse variants. Each
 * GetInstanceWith call passes the window as the handler's constructor argument. The results are
 * discarded because handlers such as DeviceCommandHandler and FilterCommandHandler bind their
 * commands to that window in their constructors, so creating them is enough.
 */
using WelroLio.Core.Config;

namespace WelroLio.UI.Command
{
    [InjectedSingleton]
    public class CommandRegistrar : ICommandRegistrar
    {
        public void RegisterAllCommands(System.Windows.Window window)
        {
            InjectionContainerHolder.GetInstanceWith<PaletteCommandHandler, System.Windows.Window>(window);
            InjectionContainerHolder.GetInstanceWith<DeviceCommandHandler, System.Windows.Window>(window);
            InjectionContainerHolder.GetInstanceWith<ItemCommandHandler, System.Windows.Window>(window);
            InjectionContainerHolder.GetInstanceWith<FilterCommandHandler, System.Windows.Window>(window);
            InjectionContainerHolder.GetInstanceWith<UICommandHandler, System.Windows.Window>(window);
        }

        public void RegisterRelationCommands(System.Windows.Window window)
        {
            InjectionContainerHolder.GetInstanceWith<PaletteCommandHandler, System.Windows.Window>(window);
            InjectionContainerHolder.GetInstanceWith<ItemCommandHandler, System.Windows.Window>(window);
        }

        public void RegisterBrowseWindowCommands(System.Windows.Window window)
        {
            InjectionContainerHolder.GetInstanceWith<PaletteCommandHandler, System.Windows.Window>(window);
            InjectionContainerHolder.GetInstanceWith<ItemCommandHandler, System.Windows.Window>(window);
        }
    }
}
