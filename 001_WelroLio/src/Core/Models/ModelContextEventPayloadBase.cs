/*
 * Base payload that holds a model context and exposes its selected palette, tolerance, lighting
 * spec, bridge-to item and display index.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Models;

namespace WelroLio.Core.Models
{
    [IsImmutable]
    public abstract class ModelContextEventPayloadBase
    {
        protected ModelContextEventPayloadBase(IModelContext modelContext)
        {
            ModelContext = modelContext;
        }

        public IModelContext ModelContext { get; private set; }

        /// <summary>
        /// Each of these reads the context on every access, so they show its selections at read
        /// time rather than when the event was created.
        /// </summary>
        public IPalette SelectedPalette { get { return ModelContext.SelectedPalette; } }
        public IDeltaETolerance SelectedDeltaETolerance { get { return ModelContext.SelectedDeltaETolerance; } }
        public IColorSpec SelectedLightingSpec { get { return ModelContext.SelectedLightingSpec; } }
        public INamedBridgeItem InternalSelectedBridgeToItem
        {
            get
            {
                return ModelContext.InternalSelectedBridgeToItem;
            }
        }
        public int DisplayIndex { get { return ModelContext.DisplayIndex; } }
    }
}
