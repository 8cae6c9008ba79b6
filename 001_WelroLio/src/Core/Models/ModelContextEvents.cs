/*
 * Event payload types that announce a change inside a given model context. Each one passes the
 * context to the shared base, so handlers can tell which context's palette, bridge item, lighting
 * or Delta E tolerance selection changed. Only the edit-grid payload carries anything more.
 */
namespace WelroLio.Core.Models
{
    [IsImmutable]
    public class PaletteSelectionChangedInContextEventPayload : ModelContextEventPayloadBase
    {
        public PaletteSelectionChangedInContextEventPayload(IModelContext modelContext) : base(modelContext) { }
    }

    [IsImmutable]
    public class BridgeItemSelectionChangedInContextEventPayload : ModelContextEventPayloadBase
    {
        public BridgeItemSelectionChangedInContextEventPayload(IModelContext modelContext) : base(modelContext) { }
    }

    [IsImmutable]
    public class LightingSelectionChangedInContextEventPayload : ModelContextEventPayloadBase
    {
        public LightingSelectionChangedInContextEventPayload(IModelContext modelContext) : base(modelContext) { }
    }

    [IsImmutable]
    public class DeltaEToleranceSelectionChangedInContextEventPayload : ModelContextEventPayloadBase
    {
        public DeltaEToleranceSelectionChangedInContextEventPayload(IModelContext modelContext) : base(modelContext) { }
    }

    [IsImmutable]
    public class EditGridEnabledChangedEventPayload : ModelContextEventPayloadBase
    {
        /// <summary>
        /// Besides the context, this payload carries the edit grid's new enabled state, which is
        /// fixed when the payload is built.
        /// </summary>
        public EditGridEnabledChangedEventPayload(IModelContext modelContext, bool isEnabled) : base(modelContext)
        {
            IsEnabled = isEnabled;
        }

        public bool IsEnabled { get; private set; }
    }
}
