/*
 * Registers commands on a given WPF Window, either all at once or in the relation or browse-window
 * groups.
 */
using System.Windows;

namespace WelroLio.UI.Command
{
    public interface ICommandRegistrar
    {
        void RegisterAllCommands(Window window);
        void RegisterRelationCommands(Window window);
        void RegisterBrowseWindowCommands(Window window);
    }
}
