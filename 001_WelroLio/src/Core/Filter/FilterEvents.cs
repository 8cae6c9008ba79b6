/*
 * Payloads for one filter round trip inside a model context. StartFilter and ResetFilter are
 * requests, and FilterApplied and FilterReset are the replies that FilterRequestWatcher publishes
 * after it changes the context's filter model. All four carry the context, and only the start
 * request also carries a term.
 */
using WelroLio.Core.Models;

namespace WelroLio.Core.Filter
{
    [IsImmutable]
    public class StartFilterInContextEventPayload : ModelContextEventPayloadBase
    {
        public StartFilterInContextEventPayload(IModelContext modelContext, string filterTerm)
            : base(modelContext)
        {
            // The term is stored as given. Matching on it happens later, in FilterUtility, where
            // case is ignored.
            FilterTerm = filterTerm;
        }

        public string FilterTerm { get; private set; }
    }

    [IsImmutable]
    public class FilterAppliedInContextEventPayload : ModelContextEventPayloadBase
    {
        public FilterAppliedInContextEventPayload(IModelContext modelContext)
            : base(modelContext)
        {
        }
    }

    [IsImmutable]
    public class ResetFilterInContextEventPayload : ModelContextEventPayloadBase
    {
        public ResetFilterInContextEventPayload(IModelContext modelContext)
            : base(modelContext)
        {
        }
    }

    [IsImmutable]
    public class FilterResetInContextEventPayload : ModelContextEventPayloadBase
    {
        public FilterResetInContextEventPayload(IModelContext modelContext)
            : base(modelContext)
        {
        }
    }
}
