/*
 * Declares a call that stores a last path for a context and a palette.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Models
{
    public interface IPaletteSaveCompletedWatcher
    {
        void StoreLastPathWhenSaveIsCompleted(IModelContext modelContext, IPalette palette);
    }
}
