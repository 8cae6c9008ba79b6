/*
 * Keeps an IPaletteWatcher's registrations in step with the list's contents: each insertion path
 * registers the palette with the watcher before it enters the list, and each removal path
 * unregisters it before it leaves.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;

namespace WelroLio.Core.Synchronization {
    public class SynchronizedPaletteList : PaletteList {
        readonly IPaletteWatcher _paletteWatcher;

        public SynchronizedPaletteList(IPaletteWatcher paletteWatcher) {
            _paletteWatcher = paletteWatcher;
        }

        public override void Add(Palette item) {
            _paletteWatcher.RegisterPalette(item);
            base.Add(item);
        }

        public override void Insert(int index, Palette item) {
            _paletteWatcher.RegisterPalette(item);
            base.Insert(index, item);
        }

        public override bool Remove(Palette item) {
            _paletteWatcher.UnregisterPalette(item);
            return base.Remove(item);
        }

        public override void RemoveAt(int index) {
            // The item is read before removal because afterwards the index refers to the next
            // palette or lies out of range.
            var item = this[index];
            _paletteWatcher.UnregisterPalette(item);
            base.RemoveAt(index);
        }

        public override void Clear() {
            // Unregisters every palette in the list first, then empties the list in one call.
            foreach (var palette in this) {
                _paletteWatcher.UnregisterPalette(palette);
            }
            base.Clear();
        }
    }
}
