/*
 * Exposes a relations panel's dispatcher and the relation mode it currently shows.
 */
using System.Windows.Threading;
using WelroLio.Core.StateTrackers;

namespace WelroLio.UI.Dialogs
{
    public interface IRelationsPanel
    {
        Dispatcher Dispatcher { get; }

        RelationModes GetCurrentlyVisibleRelationMode();
    }
}
