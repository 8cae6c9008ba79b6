/*
 * Keeps the lighting spec selected in one model context, and keeps that selection valid as the
 * color spec list changes. The constructor picks a starting spec and only then subscribes to add,
 * remove and replace events. The starting spec is the one whose name is remembered in options;
 * failing that, it is a built-in D65 or D50 default. Every change goes through the
 * SelectedLightingSpec setter. The setter saves the name to options only in the primary context,
 * and it publishes a lighting-selection-changed event for the context.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Events;

namespace WelroLio.Core.Models
{
    public class LightingSpecSelectionModel : SelectionInContextModelBase, ILightingSpecSelectionModel
    {
        #region Fields and Constructors

        private readonly IColorSpecListModel           _colorSpecListModel;
        private readonly IIlluminantDefaultsProvider   _illuminantDefaultsProvider;
        private readonly IOptionsModel                 _optionsModel;
        private readonly IEventAggregatorWrapper       _eventAggregator;

        private IColorSpec _selectedLightingSpec;

        public LightingSpecSelectionModel(
            IColorSpecListModel colorSpecListModel,
            IIlluminantDefaultsProvider illuminantDefaultsProvider,
            IOptionsModel optionsModel,
            IEventAggregatorWrapper eventAggregator
        )
        {
            _colorSpecListModel             = colorSpecListModel;
            _illuminantDefaultsProvider     = illuminantDefaultsProvider;
            _optionsModel                   = optionsModel;
            _eventAggregator                = eventAggregator;

            // If ModelContext is still null at this point, the setter only stores the spec:
            // nothing is saved to options and no event is published.
            SelectDefaultLightingSpec();
            RegisterListeners();
        }

        private void SelectDefaultLightingSpec()
        {
            // The remembered name wins when a spec with that name is in the list. Otherwise the
            // illuminant store flag picks the fallback: D65 when it is true, D50 when it is false.
            var lightingSpec = _colorSpecListModel.FindColorSpecNamed(_optionsModel.LastSelectedLightingName);
            if (lightingSpec == null)
                lightingSpec = _illuminantDefaultsProvider.IsDefaultIlluminantStore ? ColorSpecListModel.DefaultD65ColorSpec : ColorSpecListModel.DefaultD50ColorSpec;
            
            if (lightingSpec == null)
                throw new System.ApplicationException("There should always be a default lighting spec.");
            
            SelectedLightingSpec = lightingSpec;
        }

        private void RegisterListeners()
        {
            _eventAggregator.Subscribe<ColorSpecAddedEventPayload>(OnColorSpecAdded);
            _eventAggregator.Subscribe<ColorSpecRemovedEventPayload>(OnColorSpecRemoved);
            _eventAggregator.Subscribe<ColorSpecReplacedEventPayload>(OnColorSpecReplaced);
        }

        #endregion

        #region Event Handlers

        private void OnColorSpecAdded(ColorSpecAddedEventPayload e)
        {
            var                   lastSelectedLightingName  = _optionsModel.LastSelectedLightingName;
            var                   colorSpecAdded            = e.ColorSpec;

            // Acts only when the remembered name differs from the current selection's name. In
            // that case a newly added spec that carries the remembered name takes over. Example:
            // remembered "X", D50 selected, "X" added, so the selection moves to "X".
            if (_selectedLightingSpec != null && lastSelectedLightingName != null && !lastSelectedLightingName.Equals(_selectedLightingSpec.Name))
            {
                if (lastSelectedLightingName.Equals(colorSpecAdded.Name))
                {
                    SelectedLightingSpec = colorSpecAdded;
                }
            }
        }

        private void OnColorSpecRemoved(ColorSpecRemovedEventPayload e)
        {
            // This is a reference comparison. Removing the selected spec re-runs the default
            // selection, which again tries the remembered name before the built-in defaults.
            if (e.ColorSpec == SelectedLightingSpec)
            {
                SelectDefaultLightingSpec();
            }
        }

        private void OnColorSpecReplaced(ColorSpecReplacedEventPayload e)
        {
            // Only a replacement of the selected object moves the selection, and it moves to the
            // replacement object.
            if (e.ColorSpec == SelectedLightingSpec)
            {
                SelectedLightingSpec = e.ReplacedWithColorSpec;
            }
        }

        #endregion

        #region Properties

        public IColorSpec SelectedLightingSpec
        {
            get
            {
                return _selectedLightingSpec;
            }

            set
            {
                // Reference equality: assigning the same object again saves nothing and publishes
                // nothing.
                if (_selectedLightingSpec == value)
                {
                    return;
                }

                _selectedLightingSpec = value;

                // Without a context, the new value is kept but is neither saved nor announced.
                if (ModelContext == null)
                    return;
                
                // Only the primary context writes the name that SelectDefaultLightingSpec reads,
                // so other contexts cannot change it. A null selection stores a null name.
                if (ModelContext.IsPrimary)
                    _optionsModel.LastSelectedLightingName = value == null ? null : value.Name;
                
                _eventAggregator.Publish(new LightingSelectionChangedInContextEventPayload(ModelContext));
            }
        }

        #endregion
    }
}
