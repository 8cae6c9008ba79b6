/*
 * Base payload for requests to save a palette as new within a model context, also carrying whether
 * the resulting palette should be selected, which is true by default.
 */
using System.Security;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Models;

namespace WelroLio.Core.Events
{
    [IsImmutable]
    public abstract class PaletteSaveNewRequestedInContextEventPayloadBase : PaletteEventPayloadBase
    {
        protected PaletteSaveNewRequestedInContextEventPayloadBase(IPalette palette, IModelContext modelContext, bool shouldSelectResultingPalette = true) : base(palette)
        {
            ModelContext = modelContext;
            ShouldSelectResultingPalette = shouldSelectResultingPalette;
        }

        public IModelContext ModelContext { get; private set; }
        public bool ShouldSelectResultingPalette { get; private set; }
    }
}
