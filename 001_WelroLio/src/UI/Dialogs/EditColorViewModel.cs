/*
 * Backs a dialog that edits one palette color through three sliders in a chosen color space
 * (display Lab, sRGB or display RGB). Setting EditedColor stores the given color as the original
 * and puts a Clone() of it in the edited slot. Each slider change rebuilds the edited color's
 * values in the slider's space, re-derives its category and, unless the name was customized, its
 * name, then re-applies the palette's bridge info. Slider rebuilds and programmatic slider updates
 * run with the change handlers detached, so they do not feed back into the color. Save copies the
 * edited values into the original object and Cancel leaves it alone; both then raise
 * CloseRequested.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using WelroLio.Core;
using WelroLio.Core.Bridging;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Core.Utility;
using WelroLio.Properties;
using WelroLio.UI.Command;
using WelroLio.UI.Models;

namespace WelroLio.UI.Dialogs
{
    public class EditColorViewModel : ViewModelBase, IEditColorViewModel
    {
        private readonly Palette _palette;
        private readonly IColorFactory _colorFactory;
        private readonly IColorValueFactory _colorValueFactory;
        private readonly ISelectedIlluminantProvider _selectedIlluminantProvider;
        private readonly ICurrentDisplayIndexProvider _currentDisplayIndexProvider;
        private readonly IBridgeUtility _bridgeUtility;
        private readonly IRandomUtility _randomUtility;
        private readonly IDelegateHelperWrapper _delegateHelperWrapper;

        /// <summary>
        /// The space whose three sliders are currently shown; it decides how a slider move is
        /// turned into a color value.
        /// </summary>
        private EditColorSpaces _currentColorSpace;
        /// <summary>
        /// _editedColor is the working copy changed by the sliders, and _originalColor is the color
        /// handed in through EditedColor, changed only by Save. A null _editedColor means no color
        /// has been set or generated yet.
        /// </summary>
        private Color _editedColor;
        private Color _originalColor;
        private ICommand _resetCommand;
        private ICommand _saveCommand;
        private ICommand _cancelCommand;

        /// <summary>
        /// Labels double as keys: SetColorFromLab and UpdateRgbFromSlider pick the component to
        /// change by comparing the sender's Label with these constants, so a slider with any other
        /// label makes them throw ArgumentOutOfRangeException.
        /// </summary>
        public const string LabLLabel = "L*";
        public const string LabALabel = "a*";
        public const string LabBLabel = "b*";

        public const string RgbRLabel = "R";
        public const string RgbGLabel = "G";
        public const string RgbBLabel = "B";

        /// <summary>
        /// Step sizes given to the sliders as MinimumChange: half a unit for Lab, whole units for
        /// RGB, which matches the byte channels.
        /// </summary>
        public const double LabMinimumChange = 0.5;
        public const double RgbMinimumChange = 1;

        /// <summary>
        /// Lab shows at most two decimals (12.5 as "12.5", 12 as "12"), while RGB shows whole
        /// numbers.
        /// </summary>
        public const string LabCurrentValueFormatMask = "{0:0.##}";
        public const string RgbCurrentValueFormatMask = "{0:0}";

        public EditColorViewModel(
            Palette palette,
            IColorFactory colorFactory,
            IColorValueFactory colorValueFactory,
            ISelectedIlluminantProvider selectedIlluminantProvider,
            ICurrentDisplayIndexProvider currentDisplayIndexProvider,
            IBridgeUtility bridgeUtility,
            IRandomUtility randomUtility,
            IDelegateHelperWrapper delegateHelperWrapper)
        {
            _palette = palette;
            _colorFactory = colorFactory;
            _colorValueFactory = colorValueFactory;
            _selectedIlluminantProvider = selectedIlluminantProvider;
            _currentDisplayIndexProvider = currentDisplayIndexProvider;
            _bridgeUtility = bridgeUtility;
            _randomUtility = randomUtility;
            _delegateHelperWrapper = delegateHelperWrapper;

            // Runs after every dependency is stored because building the Lab sliders reads the
            // selected illuminant and the random utility.
            InitializeColorSpaces();
        }

        protected override void OnDispose()
        {
            // Detaches this instance's handler so the sliders no longer hold a reference back to
            // it.
            UnsubscribeColorSpaceSlidersChanged();
        }

        private void InitializeColorSpaces()
        {
            // The Lab description is formatted once with the illuminant selected at construction;
            // it is not refreshed if the selection changes later.
            ColorSpaces = new Dictionary<EditColorSpaces, string>
            {
                { EditColorSpaces.DisplayLab, string.Format(Resources.EditColorViewModel_Display_Lab_Description, _selectedIlluminantProvider.SelectedIlluminant.Name) },
                { EditColorSpaces.Srgb, Resources.EditColorViewModel_sRGB },
                { EditColorSpaces.DisplayRgb, Resources.EditColorViewModel_Display_RGB }
            };
            ColorSpaceSliders = new ObservableCollection<IEditColorSlider>();
            // Assigned through the property, after the collection exists, so
            // OnCurrentColorSpaceChanged builds the three Lab sliders; with no color yet they get
            // random values.
            CurrentColorSpace = EditColorSpaces.DisplayLab;
        }

        public Dictionary<EditColorSpaces, string> ColorSpaces { get; private set; }

        public EditColorSpaces CurrentColorSpace
        {
            get { return _currentColorSpace; }
            set
            {
                // No equality check, so assigning the same space again still clears and rebuilds
                // the sliders.
                _currentColorSpace = value;
                OnCurrentColorSpaceChanged();
            }
        }

        public ObservableCollection<IEditColorSlider> ColorSpaceSliders { get; private set; }

        public event Action CloseRequested;

        /// <summary>
        /// A read before any color was set builds one from the current Lab slider values, which is
        /// why the constructor seeds them. Only DisplayLab is handled there, so a first read in
        /// another space throws.
        /// </summary>
        public Color EditedColor
        {
            get
            {
                if(HasNoEditedColor)
                {
                    _originalColor = GenerateDefaultColor();
                    CloneOriginalColorIntoEdited();
                }

                return _editedColor;
            }
            set
            {
                // The passed object becomes the original; slider edits go to its Clone() copy, and
                // the original changes only on Save.
                _originalColor = value;
                CloneOriginalColorIntoEdited();
                // Sliders are synced with their handlers detached, so this assignment does not
                // feed back into the color values.
                SetSlidersFromEditedColor();
                NotifyPropertyChanged("EditedColor");
            }
        }

        private bool HasNoEditedColor
        {
            get { return _editedColor == null; }
        }

        private void CloneOriginalColorIntoEdited()
        {
            _editedColor = (Color)_originalColor.Clone();
        }

        public bool SaveColorChanges { get; private set; }

        public ICommand ResetCommand
        {
            // Each command is created on first access and then reused.
            get { return _resetCommand ?? (_resetCommand = new RelayCommand(Reset)); }
        }

        private void Reset()
        {
            // Going through the setter clones the original again and resyncs the sliders,
            // discarding every slider edit.
            EditedColor = _originalColor;
        }

        public ICommand SaveCommand
        {
            get { return _saveCommand ?? (_saveCommand = new RelayCommand(Save)); }
        }

        private void Save()
        {
            // Reading EditedColor here may first generate a default color if none exists.
            if(string.IsNullOrEmpty(EditedColor.Name))
            {
                EditedColor.SetNameFromCentroid();
            }
            // The original object is updated in place rather than replaced, so other references to
            // it see the saved values. Its gamut and bridge results are cleared because its color
            // values are about to change.
            _originalColor.AutoDisplayGamutValues.Clear();
            _originalColor.AutoBridgeColorValues.Clear();
            _originalColor.ColorValues.Clear();
            // Only the edited color's RetainedColorValues are copied into the original.
            _originalColor.ColorValues.AddRange(_editedColor.ColorValues.RetainedColorValues);
            _originalColor.Name = _editedColor.Name;
            _originalColor.Category = _editedColor.Category;
            // From here both fields refer to the same object, the one passed to the EditedColor
            // setter.
            _editedColor = _originalColor;

            SaveColorChanges = true;
            FireCloseRequested();
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new RelayCommand(Cancel)); }
        }

        private void Cancel()
        {
            SaveColorChanges = false;
            FireCloseRequested();
        }

        private void FireCloseRequested()
        {
            // Handlers are run through the delegate helper's BeginInvoke instead of being invoked
            // directly here.
            _delegateHelperWrapper.BeginInvoke(CloseRequested);
        }

        private void OnCurrentColorSpaceChanged()
        {
            PauseListeningForSliderChangesAndDo(() =>
            {
                // The old sliders are removed while detached, and the handler is attached to the
                // three new ones on exit.
                ColorSpaceSliders.Clear();
                switch(CurrentColorSpace)
                {
                    case EditColorSpaces.DisplayLab:
                        SetSlidersToLab();
                        break;
                    case EditColorSpaces.Srgb:
                        SetSlidersToSrgb();
                        break;
                    case EditColorSpaces.DisplayRgb:
                        SetSlidersToDisplayRgb();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            });
        }

        /// <summary>
        /// Unsubscribes from the sliders present before block runs and subscribes to those present
        /// after it, so sliders added inside block get the handler exactly once.
        /// </summary>
        private void PauseListeningForSliderChangesAndDo(Action block)
        {
            UnsubscribeColorSpaceSlidersChanged();
            block();
            SubscribeColorSpaceSlidersChanged();
        }

        private void UnsubscribeColorSpaceSlidersChanged()
        {
            foreach(var colorSpaceSlider in ColorSpaceSliders)
            {
                colorSpaceSlider.PropertyChanged -= OnSliderValueChanged;
            }
        }

        private void SubscribeColorSpaceSlidersChanged()
        {
            foreach(var colorSpaceSlider in ColorSpaceSliders)
            {
                colorSpaceSlider.PropertyChanged += OnSliderValueChanged;
            }
        }

        private void SetSlidersToLab()
        {
            SetSliderBoundariesToLab();
            if(HasNoEditedColor)
            {
                // With no color yet, each slider gets a whole-number value from
                // IRandomUtility.Next between its bounds. GenerateDefaultColor later builds the
                // first color from these values.
                ColorSpaceSliders[0].CurrentValue = _randomUtility.Next((int)ColorSpaceSliders[0].MinValue, (int)ColorSpaceSliders[0].MaxValue);
                ColorSpaceSliders[1].CurrentValue = _randomUtility.Next((int)ColorSpaceSliders[1].MinValue, (int)ColorSpaceSliders[1].MaxValue);
                ColorSpaceSliders[2].CurrentValue = _randomUtility.Next((int)ColorSpaceSliders[2].MinValue, (int)ColorSpaceSliders[2].MaxValue);
            }
            else
            {
                var colorValue = EditedColor.AutoColorValues.DisplayLab;
                SetColorSpaceSliderValue(0, colorValue.L);
                SetColorSpaceSliderValue(1, colorValue.A);
                SetColorSpaceSliderValue(2, colorValue.B);
            }
        }

        private void SetSliderBoundariesToLab()
        {
            // L* spans 0 to 100, while a* and b* span -128 to 127.
            ColorSpaceSliders.Add(new EditColorSlider{Label = LabLLabel, MinValue = 0, MaxValue = 100, MinimumChange = LabMinimumChange, CurrentValueFormatMask = LabCurrentValueFormatMask});
            ColorSpaceSliders.Add(new EditColorSlider { Label = LabALabel, MinValue = -128, MaxValue = 127, MinimumChange = LabMinimumChange, CurrentValueFormatMask = LabCurrentValueFormatMask });
            ColorSpaceSliders.Add(new EditColorSlider { Label = LabBLabel, MinValue = -128, MaxValue = 127, MinimumChange = LabMinimumChange, CurrentValueFormatMask = LabCurrentValueFormatMask });
        }

        private void SetColorSpaceSliderValue(int sliderIndex, double value)
        {
            ColorSpaceSliders[sliderIndex].CurrentValue = value;
        }

        private void SetSlidersToSrgb()
        {
            SetSliderBoundariesToRgb();
            var autoColorValues = EditedColor.AutoColorValues.Srgb;
            SetColorSpaceSliderValue(0, autoColorValues.R);
            SetColorSpaceSliderValue(1, autoColorValues.G);
            SetColorSpaceSliderValue(2, autoColorValues.B);
        }

        private void SetSlidersToDisplayRgb()
        {
            SetSliderBoundariesToRgb();
            var autoColorValues = EditedColor.AutoColorValues.DisplayRgb;
            SetColorSpaceSliderValue(0, autoColorValues.R);
            SetColorSpaceSliderValue(1, autoColorValues.G);
            SetColorSpaceSliderValue(2, autoColorValues.B);
        }

        private void SetSliderBoundariesToRgb()
        {
            // The 255 is only a starting value; the calling method overwrites it from the edited
            // color.
            ColorSpaceSliders.Add(new EditColorSlider { Label = RgbRLabel, MinValue = 0, MaxValue = 255, CurrentValue = 255, MinimumChange = RgbMinimumChange, CurrentValueFormatMask = RgbCurrentValueFormatMask });
            ColorSpaceSliders.Add(new EditColorSlider { Label = RgbGLabel, MinValue = 0, MaxValue = 255, CurrentValue = 255, MinimumChange = RgbMinimumChange, CurrentValueFormatMask = RgbCurrentValueFormatMask });
            ColorSpaceSliders.Add(new EditColorSlider { Label = RgbBLabel, MinValue = 0, MaxValue = 255, CurrentValue = 255, MinimumChange = RgbMinimumChange, CurrentValueFormatMask = RgbCurrentValueFormatMask });

            // RGB spaces need an existing color because GenerateDefaultColor can only build one in
            // Lab; this check runs after the sliders are added.
            if(HasNoEditedColor)
            {
                throw new ApplicationException("Edited color should be initialized by this point, by UI data-binding to it");
            }
        }

        private void OnSliderValueChanged(object sender, PropertyChangedEventArgs e)
        {
            // Slider changes are ignored until a color exists, so this handler never triggers
            // default-color generation.
            if(HasNoEditedColor)
            {
                return;
            }

            var editedColor = EditedColor;
            var colorSlider = (IEditColorSlider) sender;
            // Each change replaces all of the color's values with one value in the current space.
            switch(CurrentColorSpace)
            {
                case EditColorSpaces.DisplayLab:
                    SetColorFromLab(editedColor, colorSlider);
                    break;
                case EditColorSpaces.Srgb:
                    SetColorFromSrgb(editedColor, colorSlider);
                    break;
                case EditColorSpaces.DisplayRgb:
                    SetColorFromDisplayRgb(editedColor, colorSlider);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void ReplaceColorValueAndCheckCustomName(Color color, Action addColorValueBlock)
        {
            // Read before the values are cleared, so the check reflects the color as it stood
            // before this edit.
            var isNameCustomized = color.IsNameCustomized;
            color.ColorValues.Clear();
            addColorValueBlock();
            // The category is re-derived on every change; the name is re-derived only when it was
            // not customized or is empty.
            color.SetCategoryFromCentroid();

            if(!isNameCustomized || string.IsNullOrEmpty(color.Name))
            {
                color.SetNameFromCentroid();
            }

            ProcessColorAfterColorChange(color);
        }

        private void SetColorFromLab(Color color, IEditColorSlider colorSlider)
        {
            // Starts from the color's current display Lab and swaps in the moved component: with
            // Lab (50, 10, -20) and the L* slider at 60, the new value is (60, 10, -20).
            var colorValue = color.AutoColorValues.DisplayLab;
            var lab_l = colorValue.L;
            var lab_a = colorValue.A;
            var lab_b = colorValue.B;
            switch(colorSlider.Label)
            {
                case LabLLabel:
                    lab_l = colorSlider.CurrentValue;
                    break;
                case LabALabel:
                    lab_a = colorSlider.CurrentValue;
                    break;
                case LabBLabel:
                    lab_b = colorSlider.CurrentValue;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The new Lab value is built with the illuminant selected at the moment of the change.
            ReplaceColorValueAndCheckCustomName(color, () => color.ColorValues.Add(_colorValueFactory.CreateLab(ColorValueGenerated.No, _selectedIlluminantProvider.SelectedIlluminant, lab_l, lab_a, lab_b)));
        }

        private void SetColorFromSrgb(Color color, IEditColorSlider colorSlider)
        {
            // Same swap-one-component pattern as Lab, but on the sRGB byte channels.
            var colorValue = color.AutoColorValues.Srgb;
            var rgb_r = colorValue.R;
            var rgb_g = colorValue.G;
            var rgb_b = colorValue.B;
            UpdateRgbFromSlider(colorSlider, ref rgb_r, ref rgb_g, ref rgb_b);

            ReplaceColorValueAndCheckCustomName(color, () => color.ColorValues.Add(_colorValueFactory.CreateSrgb(ColorValueGenerated.No, rgb_r, rgb_g, rgb_b)));
        }

        private void SetColorFromDisplayRgb(Color color, IEditColorSlider colorSlider)
        {
            var colorValue = color.AutoColorValues.DisplayRgb;
            var rgb_r = colorValue.R;
            var rgb_g = colorValue.G;
            var rgb_b = colorValue.B;
            UpdateRgbFromSlider(colorSlider, ref rgb_r, ref rgb_g, ref rgb_b);

            // Display RGB also takes the current display index and the selected illuminant, both
            // read at the moment of the change.
            ReplaceColorValueAndCheckCustomName(color, () => color.ColorValues.Add(_colorValueFactory.CreateDisplayRgb(ColorValueGenerated.No, rgb_r, rgb_g, rgb_b, _currentDisplayIndexProvider.CurrentDisplayIndex, _selectedIlluminantProvider.SelectedIlluminant)));
        }

        /// <summary>
        /// The byte cast drops the fraction, so 200.7 becomes 200; the slider bounds of 0 to 255
        /// keep values in byte range.
        /// </summary>
        private static void UpdateRgbFromSlider(IEditColorSlider colorSlider, ref byte rgb_r, ref byte rgb_g, ref byte rgb_b)
        {
            switch(colorSlider.Label)
            {
                case RgbRLabel:
                    rgb_r = (byte) colorSlider.CurrentValue;
                    break;
                case RgbGLabel:
                    rgb_g = (byte) colorSlider.CurrentValue;
                    break;
                case RgbBLabel:
                    rgb_b = (byte) colorSlider.CurrentValue;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private Color GenerateDefaultColor()
        {
            Color color;
            switch(CurrentColorSpace)
            {
                case EditColorSpaces.DisplayLab:
                    // When called from the EditedColor getter, the sliders still hold the random
                    // values seeded at construction.
                    color = _colorFactory.CreateFromLab(ColorValueGenerated.No, _selectedIlluminantProvider.SelectedIlluminant, ColorSpaceSliders[0].CurrentValue, ColorSpaceSliders[1].CurrentValue, ColorSpaceSliders[2].CurrentValue);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            ProcessColorAfterColorChange(color);

            return color;
        }

        private void ProcessColorAfterColorChange(Color color)
        {
            // Cached gamut and bridge results would be stale after a value change. Bridge info is
            // recomputed only when the palette has a bridge target, using the palette's selected
            // tolerance.
            color.AutoDisplayGamutValues.Clear();
            color.AutoBridgeColorValues.Clear();

            if(_palette.HasBridgeToItem)
            {
                _bridgeUtility.GetAndApplyBridgeColorInfo(_palette.BridgeToItem, _palette.SelectedTolerance, color);
            }
        }

        private void SetSlidersFromEditedColor()
        {
            // Assumes the current space's three sliders already exist. Values are written with
            // handlers detached, so the color is not rebuilt from the slider values.
            PauseListeningForSliderChangesAndDo(() =>
            {
                switch(CurrentColorSpace)
                {
                    case EditColorSpaces.DisplayLab:
                        var commonLab = EditedColor.AutoColorValues.DisplayLab;
                        SetColorSpaceSliderValue(0, commonLab.L);
                        SetColorSpaceSliderValue(1, commonLab.A);
                        SetColorSpaceSliderValue(2, commonLab.B);
                        break;
                    case EditColorSpaces.Srgb:
                        var commonSrgb = EditedColor.AutoColorValues.Srgb;
                        SetColorSpaceSliderValue(0, commonSrgb.R);
                        SetColorSpaceSliderValue(1, commonSrgb.G);
                        SetColorSpaceSliderValue(2, commonSrgb.B);
                        break;
                    case EditColorSpaces.DisplayRgb:
                        var commonDisplayRgb = EditedColor.AutoColorValues.DisplayRgb;
                        SetColorSpaceSliderValue(0, commonDisplayRgb.R);
                        SetColorSpaceSliderValue(1, commonDisplayRgb.G);
                        SetColorSpaceSliderValue(2, commonDisplayRgb.B);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            });
        }
    }
}
