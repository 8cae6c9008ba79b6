/*
 * Event payload asking for a bridge palette to be saved in a model context; it adds nothing to its
 * base, and by default the resulting palette is selected.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Events;
using WelroLio.Core.Models;

namespace WelroLio.Core.Bridging
{
    [IsImmutable]
    public class PaletteSaveBridgeRequestedInContextEventPayload : PaletteSaveNewRequestedInContextEventPayloadBase
    {
        public PaletteSaveBridgeRequestedInContextEventPayload(IPalette palette, IModelContext modelContext, bool shouldSelectResultingPalette = true) : base(palette, modelContext, shouldSelectResultingPalette)
        {
        }
    }
}
