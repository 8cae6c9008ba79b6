/*
 * Groups one named set of selection models (palette, delta-E tolerance, lighting spec, bridge-to
 * item) with a filter model and a display index provider, so code can pass one object around
 * instead of each model. Setting any of the four selection models links that model back to this
 * context. The read-only properties at the end forward to those models, so they only work after
 * the models are assigned.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Models
{
    public class ModelContext : IModelContext
    {
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// The list model sets this only on the context it creates first, named Primary; the
        /// palette selection model checks it before saving the last selected palette.
        /// </summary>
        public bool IsPrimary { get; set; }

        public bool ShouldLoadFullColorsByDefault { get; set; }

        private IPaletteSelectionModel _paletteSelectionModel;
        public IPaletteSelectionModel PaletteSelectionModel 
        {
            get
            {
                return _paletteSelectionModel;
            }
            set
            {
                // The value must not be null, since its ModelContext is set right after it is
                // stored.
                _paletteSelectionModel = value;
                _paletteSelectionModel.ModelContext = this;
            }
        }

        private IDeltaEToleranceSelectionModel _deltaEToleranceSelectionModel;
        public IDeltaEToleranceSelectionModel DeltaEToleranceSelectionModel 
        {
            get
            {
                return _deltaEToleranceSelectionModel;
            }
            set
            {
                _deltaEToleranceSelectionModel = value;
                _deltaEToleranceSelectionModel.ModelContext = this;
            }
        }

        private ILightingSpecSelectionModel _lightingSpecSelectionModel;
        public ILightingSpecSelectionModel LightingSpecSelectionModel 
        { 
            get
            {
                return _lightingSpecSelectionModel;
            }
            set
            {
                _lightingSpecSelectionModel = value;
                _lightingSpecSelectionModel.ModelContext = this;
            }
        }

        /// <summary>
        /// Unlike the selection models, the filter model and the display index provider get no link
        /// back to this context.
        /// </summary>
        public IPaletteFilterModel PaletteFilterModel { get; set; }

        public ICurrentDisplayIndexProvider DisplayIndexProvider { get; set; }

        private IBridgeToItemSelectionModel _bridgeToItemSelectionModel;
        public IBridgeToItemSelectionModel BridgeToItemSelectionModel 
        {
            get
            {
                return _bridgeToItemSelectionModel;
            }
            set
            {
                _bridgeToItemSelectionModel = value;
                _bridgeToItemSelectionModel.ModelContext = this;
            }
        }

        #region [ CONVENIENCE PROPERTIES ]

        /// <summary>
        /// Each forwarding property reads from its model on every call and throws if that model has
        /// not been assigned yet.
        /// </summary>
        public IPalette SelectedPalette 
        { 
            get
            {
                return this.PaletteSelectionModel.SelectedPalette;
            }
        }

        public bool HasSelectedPalette 
        { 
            get
            {
                return this.PaletteSelectionModel.HasSelectedPalette;
            }
        }

        public IDeltaETolerance SelectedDeltaETolerance 
        { 
            get
            {
                return this.DeltaEToleranceSelectionModel.SelectedTolerance;
            }
        }

        public IColorSpec SelectedLightingSpec 
        { 
            get
            {
                return this.LightingSpecSelectionModel.SelectedLightingSpec;
            }
        }

        /// <summary>
        /// Read from the provider on each access, so it reflects whatever index the provider
        /// reports at that moment.
        /// </summary>
        public int DisplayIndex 
        { 
            get
            {
                return DisplayIndexProvider.CurrentDisplayIndex;
            }
        }

        public INamedBridgeItem InternalSelectedBridgeToItem 
        { 
            get
            {
                return this.BridgeToItemSelectionModel.InternalSelectedBridgeToItem;
            }
        }

        #endregion
    }
}
