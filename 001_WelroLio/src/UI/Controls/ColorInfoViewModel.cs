/*
 * Presents the selected color of the palette state tracker to a color information view as display
 * strings and flags, falling back to a placeholder, a no-selection text or null when nothing is
 * selected. The properties read through to the tracker, option model, auto-bridge tracker or note
 * logic on each get rather than caching. When the tracker reports a Palette or Color change, the
 * view model calls NotifyAllPublicPropertiesChanged and ForceCommandCanExecuteCheck so the view
 * re-reads everything. It also owns a lazily created SoundPlayer for a color's audio tag and stops
 * it when the selection moves to a color with a different audio path.
 */
using System;
using System.IO;
using System.Media;
using System.Windows;
using System.Windows.Input;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.UI.Command;
using WelroLio.Properties;

namespace WelroLio.UI.Controls
{
    [InjectedSingleton]
    public class ColorInfoViewModel : ViewModelDispatcherBase<IColorInfoView>, IColorInfoViewModel
    {
        /// <summary>
        /// Shown for Category and the color values when there is nothing to display.
        /// </summary>
        private const string PlaceholderText = "--";

        private readonly IPaletteStateTracker _paletteStateTracker;
        private readonly IAppLevelModel _appLevelModel;
        private readonly IOptionsModel _optionsModel;
        private readonly IAutoBridgePaletteTrackerModel _autoBridgePaletteTrackerModel;
        private readonly IColorNoteLogic _colorNoteLogic;

        public ColorInfoViewModel(IPaletteStateTracker paletteStateTracker,
                                  IAppLevelModel appLevelModel,
                                  IOptionsModel optionsModel,
                                  IAutoBridgePaletteTrackerModel autoBridgePaletteTrackerModel,
                                  IDispatcherWrapper dispatcherWrapper,
                                  IColorNoteLogic colorNoteLogic)
            : base(dispatcherWrapper)
        {
            _paletteStateTracker = paletteStateTracker;
            _appLevelModel = appLevelModel;
            _optionsModel = optionsModel;
            _autoBridgePaletteTrackerModel = autoBridgePaletteTrackerModel;
            _colorNoteLogic = colorNoteLogic;

            // Subscribing here makes the tracker and options model hold references to this
            // instance until OnDispose removes the same handlers.
            RegisterListeners();
        }

        #region Event Handlers

        private void RegisterListeners()
        {
            _paletteStateTracker.PropertyChanged += OnPaletteStateTrackerPropertyChanged;
            _optionsModel.PropertyChanged += OnOptionsModelPropertyChanged;
        }

        protected override void OnDispose()
        {
            _paletteStateTracker.PropertyChanged -= OnPaletteStateTrackerPropertyChanged;
            _optionsModel.PropertyChanged -= OnOptionsModelPropertyChanged;
        }

        private void OnPaletteStateTrackerPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only Palette and Color changes trigger a refresh; other tracker property names are
            // ignored.
            if(e.PropertyName == "Palette" || e.PropertyName == "Color")
            {
                NotifyAllPublicPropertiesChanged();
                ForceCommandCanExecuteCheck();

                // Runs after the refresh so HasSelectedColor and Color already reflect the new
                // selection.
                StopAudioTagPlayback();
            }
        }

        /// <summary>
        /// Only the corner-radius option is forwarded to the view from here.
        /// </summary>
        private void OnOptionsModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "GridColorCornerRadius")
            {
                NotifyPropertyChanged("GridColorCornerRadius");
            }
        }

        #region ChangeSelectedColorCommand

        private ICommand _changeSelectedColorCommand;

        public ICommand ChangeSelectedColorCommand
        {
            get
            {
                return _changeSelectedColorCommand ??
                       (_changeSelectedColorCommand = new RelayCommand(ChangeSelectedColor, CanChangeSelectedColor));
            }
        }

        private bool CanChangeSelectedColor()
        {
            // The palette is dereferenced only after HasSelectedColor and HasSelectedPalette pass,
            // because && stops at the first false.
            return HasSelectedColor && HasSelectedPalette && !_paletteStateTracker.Palette.AreAllColorsReadOnly && _appLevelModel.IsEditColorAllowed;
        }

        private void ChangeSelectedColor()
        {
            // Checked again because Execute can be called without CanExecute being queried first;
            // a null target makes the routed command start from the element with keyboard focus.
            if (CanChangeSelectedColor())
            {
                PaletteCommands.ChangeColorCommand.Execute(_paletteStateTracker.Color, null);
            }
        }

        #endregion

        #region PlayAudioTagCommand

        private ICommand _playAudioTagCommand;
        public ICommand PlayAudioTagCommand
        {
            get
            {
                return _playAudioTagCommand ??
                       (_playAudioTagCommand = new RelayCommand(PlayAudioTag));
            }
        }

        private void PlayAudioTag()
        {
            // SoundPlayer.Play returns at once and plays on another thread, which is what lets
            // StopAudioTagPlayback interrupt it later.
            Player.SoundLocation = _paletteStateTracker.Color.MeasurementAudioLocalFullFilePath;
            Player.Play();
        }

        /// <summary>
        /// Example: if a.wav is playing and the new color's path is b.wav, playback stops; if the
        /// new color also points to a.wav, it keeps playing.
        /// </summary>
        private void StopAudioTagPlayback()
        {
            // if the SoundLocation is null then the player has never been initialized and isn't playing anything, so we don't need to do anything.
            if (Player.SoundLocation == null || !HasSelectedColor)
                return;

            // if the current SoundLocation IS the same as the path for the new selected color, continue to play it. Otherwise stop the current playback.
            if (!Player.SoundLocation.Equals(_paletteStateTracker.Color.MeasurementAudioLocalFullFilePath))
                Player.Stop();
        }
        #endregion

        #endregion //Event Handlers

        #region Private Properties

        /// <summary>
        /// Created on first access and then reused, so one player handles all audio-tag playback
        /// for this view model.
        /// </summary>
        private SoundPlayer Player { get { return _player ?? (_player = new SoundPlayer()); } }

        #endregion

        #region Private Members

        private SoundPlayer _player;

        #endregion //Private Members

        #region IColorInfoViewModel Members

        public Color Color { get { return _paletteStateTracker.Color; } }

        public bool HasSelectedPalette { get { return _paletteStateTracker.HasSelectedPalette; } }

        // returns whether color information is available for display
        private bool HasSelectedColor { get { return _paletteStateTracker.HasSelectedColor; } }

        // returns the color that is for display
        private Color ColorToDraw
        {
            get
            {
                // When only bridged info is shown this returns Color.BridgedColor, which can be
                // null; HasColorToDraw covers that case.
                return DrawOnlyBridgedColor ? Color.BridgedColor : Color;
            }
        }
        // returns whether the there is data to display in the color grid
        private bool HasColorToDraw { get { return HasSelectedColor && ColorToDraw != null; } }

        // user name of the Zenvira color, if available
        public string Name
        {
            get
            {
                return HasSelectedColor
                    ? Color.NameValues.DetailedName
                    : Resources.ColorInfoPanelViewModel_NoSelection;
            }
            set
            {
                // set user name and notify
                Color.NameValues.Name = value;
                // Besides renaming the selected color, the setter calls UpdateModifiedDate on the
                // tracker's palette.
                _paletteStateTracker.Palette.UpdateModifiedDate();
            }
        }

        // indicates whether Name only/read only or can still be edited
        public bool IsNameReadOnly { get { return !HasSelectedColor || !HasSelectedPalette || _paletteStateTracker.Palette.AreAllColorsReadOnly; } }

        // the category of Zenvira color
        public string Category
        {
            get
            {
                return HasSelectedColor
                           ? _colorNoteLogic.GetDisplayCategory(Color)
                           : PlaceholderText;
            }
        }

        public bool AreValueLabelsEnabled
        {
            get { return HasColorToDraw; }
        }

        // returns Lab value, if available
        public string Lab
        {
            get
            {
                // Lab, Srgb and Html share one rule: they need a color to draw that has color
                // values, otherwise each shows "--".
                return HasColorToDraw && ColorToDraw.HasColorValues 
                    ? ColorToDraw.AutoColorValues.DisplayLab.DisplayValueWithIlluminant
                    : PlaceholderText;
            }
        }
        // returns sRGB value, if available
        public string Srgb
        {
            get
            {
                return HasColorToDraw && ColorToDraw.HasColorValues 
                    ? ColorToDraw.AutoColorValues.Srgb.DisplayValue
                    : PlaceholderText;
            }
        }
        // returns Hex value, if available
        public string Html
        {
            get
            {
                return HasColorToDraw && ColorToDraw.HasColorValues 
                    ? ColorToDraw.AutoColorValues.Html.DisplayValue
                    : PlaceholderText;
            }
        }

        public string BridgedValueDescription
        {
            get
            {
                if(!HasSelectedColor)
                {
                    // Unlike the value properties, the bridged fields give null rather than the
                    // placeholder when nothing is selected.
                    return null;
                }

                return Color.NameValues.BridgedValueDescription;
            }
        }

        public string BridgedValue
        {
            get
            {
                if(!HasSelectedColor)
                {
                    return null;
                }

                return Color.NameValues.BridgedValue;
            }
        }

        public double GridColorCornerRadius
        {
            get { return _optionsModel.GridColorCornerRadius; }
        }

        public bool DrawOnlyBridgedColor
        {
            get
            {
                // return true if we have an auto-bridge palette and it is eligible for being auto-bridged to, and the settings indicate should draw bridged color only
                return _optionsModel.IsOnlyBridgedColorInfoShown && _autoBridgePaletteTrackerModel.HasPaletteToAutoBridge &&
                       _autoBridgePaletteTrackerModel.PaletteToAutoBridge.IsEligibleForAutoBridgeTo;
            }
        }

        public bool IsPlayAudioTagButtonVisible
        {
            get { return HasSelectedColor && _paletteStateTracker.Color.HasAudioTag; }
        }

        public bool IsPlayAudioTagButtonEnabled
        {
            // Visibility needs only an audio tag; enabling also needs a selected palette and the
            // audio file on disk. A tagged color whose file is missing shows a disabled button.
            // File.Exists is checked on every read.
            get { return HasSelectedColor && HasSelectedPalette && _paletteStateTracker.Color.HasAudioTag 
                                          && File.Exists(_paletteStateTracker.Color.MeasurementAudioLocalFullFilePath); }
        }

        public string MeasurementDate
        {
            get
            {
                if(!HasSelectedColor)
                {
                    return null;
                }

                DateTime measurementDateTime = Color.MeasurementDate;
                // DateTime.MinValue means no measurement date, so this and MeasurementTime both
                // return null and HasMeasurementDate becomes false.
                if(measurementDateTime == DateTime.MinValue)
                {
                    return null;
                }

                return measurementDateTime.ToShortDateString();
            }
        }

        public bool HasMeasurementDate
        {
            get { return MeasurementDate != null; }
        }

        public string MeasurementTime
        {
            get
            {
                if (!HasSelectedColor)
                {
                    return null;
                }

                DateTime measurementDateTime = Color.MeasurementDate;
                if (measurementDateTime == DateTime.MinValue)
                {
                    return null;
                }

                return measurementDateTime.ToShortTimeString();
            }
        }

        public byte[] MeasurementImageData
        {
            get
            {
                // Returns null unless a color is selected and it reports having image data.
                return HasMeasurementImageData ? Color.MeasurementImageData : null;
            }
        }

        public bool HasMeasurementImageData
        {
            get
            {
                return HasSelectedColor && Color.HasMeasurementImageData;
            }
        }


        public bool DisplayColorValuesInSeparateColumn
        {
            get
            {
                // Inverted on purpose: values get their own column only when showing the category
                // is not allowed.
                return !_appLevelModel.IsShowingColorCategoryAllowed;
            }
        }

        public string TinyNote
        {
            get { return !HasSelectedColor ? null : _colorNoteLogic.GetTinyNote(Color); }
        }

        public string LargeNote
        {
            get { return !HasSelectedColor ? null : _colorNoteLogic.GetLargeNote(Color); }
        }

        public string TextTag
        {
            get { return !HasSelectedColor ? null : Color.Tags; }
        }

        public bool HasTextTag
        {
            // Only null is tested, so a selected color with an empty Tags string still counts as
            // having a text tag.
            get { return TextTag != null; }
        }

        #endregion //IColorInfoViewModel Members
    }
}
