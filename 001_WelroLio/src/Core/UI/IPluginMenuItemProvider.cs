/*
 * Exposes one read-only WPF MenuItem for a provider to supply.
 */
using System.Windows.Controls;

namespace WelroLio.Core.UI
{
    public interface IPluginMenuItemProvider
    {
        MenuItem MenuItem { get; }
    }
}
