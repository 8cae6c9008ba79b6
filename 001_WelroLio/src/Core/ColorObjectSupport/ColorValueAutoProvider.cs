/*
 * Derives color values the color lacks from the ones it has, and caches each result in the shared
 * IColorValueDictionary so later reads find it. The getters form a chain: D50 Lab comes from the
 * first available source in a fixed priority list, spectral data from D50 Lab, sRGB from spectral
 * data, HTML from sRGB, and Lab, LCH and display RGB for the selected illuminant from spectral
 * data. When no usable source exists, the getters throw ApplicationException. The constructor
 * subscribes to dictionary, illuminant and display-index changes, which raise PropertyChanged for
 * the display properties; OnDispose detaches them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.Utility;
using WelroLio.UI.Models;

namespace WelroLio.Core.ColorObjectSupport {
    public class ColorValueAutoProvider : ViewModelBase, IColorValueAutoProvider {
        private readonly IColorValueDictionary _colorValues;
        private readonly IColorValueKeyProvider _colorValueKeyProvider;
        private readonly IColorValueFactory _colorValueFactory;
        private readonly ICurrentDisplayIndexProvider _currentDisplayIndexProvider;
        /// <summary>
        /// Not readonly because the IlluminantProvider setter swaps it, and the subscription must
        /// follow whichever provider is current.
        /// </summary>
        private ISelectedIlluminantProvider _illuminantProvider;

        public ColorValueAutoProvider(IColorValueDictionary colorValues, 
          IColorValueKeyProvider colorValueKeyProvider, 
          ISelectedIlluminantProvider initialSelectedIlluminantProvider, 
          IColorValueFactory colorValueFactory,
          ICurrentDisplayIndexProvider displayInfoModel) {
            _colorValues = colorValues;
            _colorValueKeyProvider = colorValueKeyProvider;
            _illuminantProvider = initialSelectedIlluminantProvider;
            _colorValueFactory = colorValueFactory;
            _currentDisplayIndexProvider = displayInfoModel;
            _colorValues.CollectionChanged += OnColorValuesCollectionChanged;
            SubscribeToIlluminantChanged();
            _currentDisplayIndexProvider.CurrentDisplayIndexChanged += OnCurrentDisplayIndexChanged;
        }

        /// <summary>
        /// Mirrors the three subscriptions made in the constructor; the illuminant handler is
        /// removed from the current provider, which differs from the constructor argument once the
        /// setter has run.
        /// </summary>
        protected override void OnDispose() {
            _colorValues.CollectionChanged -= OnColorValuesCollectionChanged;
            UnsubscribeFromIlluminantChanged();
            _currentDisplayIndexProvider.CurrentDisplayIndexChanged -= OnCurrentDisplayIndexChanged;
        }

        private IColorValueDictionary ColorValues { get { return _colorValues; } }  

        public bool HasValues { get { return ColorValues.HasValues; } }
        public IEnumerable<KeyValuePair<string, IColorValue>> RetainedColorValues { get { return ColorValues.RetainedColorValues; } }

        public bool HasCmyk { get { return ColorValues.HasCmyk; } }
        /// <summary>
        /// CMYK is never generated here; reading it without a stored CMYK value throws.
        /// </summary>
        public ColorValueCmyk Cmyk {
            get {
                if(!HasCmyk) throw new ApplicationException("Cannot provide automatic values for the requested color space CMYK.");
                return (ColorValueCmyk)ColorValues.Cmyk;
            }
        }

        /// <summary>
        /// Falls back to DisplayRgb, which generates and caches a value for the current display and
        /// illuminant when the dictionary has no best display RGB.
        /// </summary>
        public ColorValueDisplayRgb BestDisplayRgb {
            get {
                var bestDisplayRgb = (ColorValueDisplayRgb)ColorValues.BestDisplayRgb ?? DisplayRgb;
                return bestDisplayRgb;
            }
        }

        /// <summary>
        /// True only when a best display RGB exists and is marked retained; an unretained one is
        /// not a source for D50Lab.
        /// </summary>
        private bool HasRetainedDisplayRgb {
            get { return IsRetainedColorValue((ColorValue)ColorValues.BestDisplayRgb); }
        }

        private static bool IsRetainedColorValue(ColorValue colorValue) {
            return colorValue != null && colorValue.IsRetained;
        }

        private ColorValueDisplayRgb RetainedDisplayRgb {
            get {return GetRetainedColorValueOnly((ColorValueDisplayRgb)ColorValues.BestDisplayRgb);}
        }

        /// <summary>
        /// Returns the value only when it is non-null and retained, otherwise null, so the
        /// Retained* properties below never expose an unretained value.
        /// </summary>
        private static T GetRetainedColorValueOnly<T>(T colorValue) where T : ColorValue {
            if(colorValue == null || !colorValue.IsRetained) return null;
            return colorValue;
        }

        public bool HasHtml { get { return ColorValues.HasHtml; } }
        public ColorValueHtml Html {
            get {
                var htmlKey = _colorValueKeyProvider.GenerateKey(ColorSpaces.Html);
                if(!ColorValues.ContainsKey(htmlKey)) {

                    if (!HasSrgbOrCanGenerate)
                        ThrowCannotProvideAutoColorValue(ColorSpaces.Html, ColorSpaces.sRgb);
    
                    // This can start a chain: Srgb may generate from BestSpectral, which may in
                    // turn generate from D50Lab, and each step adds its result to the dictionary.
                    var newHtmlValue = _colorValueFactory.CreateHtml(Srgb);
                    ColorValues.Add(newHtmlValue);
                }
                return (ColorValueHtml)ColorValues.Html;
            }
        }

        public bool HasLab { get { return ColorValues.HasLab; } }
        public bool HasD50Lab { get { return ColorValues.HasD50Lab; } }
        
        /// <summary>
        /// Lists the same sources, in the same order, that the D50Lab getter tries, so a true
        /// result means one of its branches applies instead of the throw.
        /// </summary>
        public bool HasD50LabOrCanGenerate {
            get {return HasD50Lab 
                    || HasD50Lch
                    || HasSpectral 
                    || HasSrgb 
                    || HasCmyk 
                    || HasRetainedLab 
                    || HasRetainedLch 
                    || HasRetainedDisplayRgb;}
        }
        
        /// <summary>
        /// Tries sources in priority order and stores the first result; e.g. a color with both
        /// spectral data and sRGB gets its D50 Lab from the spectral data, and sRGB is used only
        /// when no spectral value exists.
        /// </summary>
        public ColorValueLab D50Lab {
            get {
                if(!HasD50Lab) {
                    if(HasD50Lch) {
                        var generatedLabFromD50Lch = _colorValueFactory.CreateLab(D50Lch);
                        ColorValues.Add(generatedLabFromD50Lch);
                    }
                    else if(HasSpectral) {
                        // BestSpectral is read only when a spectral value already exists, so this
                        // branch never re-enters BestSpectral's generation from D50Lab.
                        var generatedD50LabFromSpectral = _colorValueFactory.CreateLab(BestSpectral, IlluminantStateTracker.DefaultD50Illuminant);
                        ColorValues.Add(generatedD50LabFromSpectral);
                    }
                    else if(HasSrgb) {
                        var generatedD50Lab = _colorValueFactory.CreateD50Lab(Srgb);
                        ColorValues.Add(generatedD50Lab);
                    }
                    else if (HasCmyk) {
                        var generatedD50Lab = _colorValueFactory.CreateD50Lab(Cmyk);
                        ColorValues.Add(generatedD50Lab);
                    }
                    else if(HasRetainedLab) {
                        var generatedD50LabFromRetainedLab = _colorValueFactory.CreateD50Lab(RetainedLab);
                        ColorValues.Add(generatedD50LabFromRetainedLab);
                    }
                    else if(HasRetainedLch) {
                        // Retained LCH goes through an intermediate Lab that is converted to D50;
                        // only the D50 result is stored.
                        var generatedLabFromRetainedLch = _colorValueFactory.CreateLab(RetainedLch);
                        var generatedD50LabFromRetainedLch = _colorValueFactory.CreateD50Lab(generatedLabFromRetainedLch);
                        ColorValues.Add(generatedD50LabFromRetainedLch);
                    }
                    else if(HasRetainedDisplayRgb) {
                        var generatedD50LabFromRetainedDisplayRgb = _colorValueFactory.CreateD50Lab(RetainedDisplayRgb);
                        ColorValues.Add(generatedD50LabFromRetainedDisplayRgb);
                    }                        
                    else
                        ThrowCannotProvideAutoColorValue(ColorSpaces.Lab, ColorSpaces.Lch, ColorSpaces.Spectral, ColorSpaces.sRgb, ColorSpaces.Cmyk, ColorSpaces.Rgb);
                }
                return (ColorValueLab)ColorValues.D50Lab;
            }
        }

        /// <summary>
        /// Prefers the dictionary's best Lab; otherwise it generates D50 Lab. BestLch below follows
        /// the same pattern with D50 LCH.
        /// </summary>
        public ColorValueLab BestLab {
            get {
                var bestLab = (ColorValueLab)ColorValues.BestLab ?? D50Lab;
                return bestLab;
            }
        }

        public bool HasLch { get { return ColorValues.HasLch; } }
        public ColorValueLch BestLch {
            get {
                var bestLch = (ColorValueLch)ColorValues.BestLch ?? D50Lch;
                return bestLch;
            }
        }

        public bool HasMunsell { get { return ColorValues.HasMunsell; } }
        /// <summary>
        /// Munsell is never generated: a stored value is returned, and a missing one throws with
        /// Munsell as its only listed source.
        /// </summary>
        public ColorValueMunsell Munsell {
            get {
                var munsellKey = _colorValueKeyProvider.GenerateKey(ColorSpaces.Munsell);
                if(!ColorValues.ContainsKey(munsellKey))
                    ThrowCannotProvideAutoColorValue(ColorSpaces.Munsell, ColorSpaces.Munsell);

                return (ColorValueMunsell)ColorValues.Munsell;
            }
        }

        private bool HasRetainedLab {
            get { return IsRetainedColorValue((ColorValue)ColorValues.BestLab); }
        }

        private ColorValueLab RetainedLab {
            get { return GetRetainedColorValueOnly((ColorValueLab)ColorValues.BestLab); }
        }

        private bool HasRetainedLch {
            get { return IsRetainedColorValue((ColorValue)ColorValues.BestLch); }
        }

        private ColorValueLch RetainedLch {
            get { return GetRetainedColorValueOnly((ColorValueLch)ColorValues.BestLch); }
        }

        /// <summary>
        /// Always throws; the message joins the alternative source spaces with ToCsvList, e.g. Lch
        /// with Spectral and Lab.
        /// </summary>
        private static void ThrowCannotProvideAutoColorValue(ColorSpaces desiredColorSpace, params ColorSpaces[] possibleSourceColorSpaces) {
            throw new ApplicationException(string.Format("Cannot generate desired colorspace {0} because the color is missing any of the possible source colorspaces: {1}.", 
                desiredColorSpace, possibleSourceColorSpaces.ToCsvList()));
        }

        /// <summary>
        /// D50 LCH uses one fixed key from the key provider, unlike the illuminant-dependent keys
        /// used by DisplayLch.
        /// </summary>
        private bool HasD50Lch { get { return ColorValues.ContainsKey(_colorValueKeyProvider.D50LchKey); } }
        private ColorValueLch D50Lch {
            get {
                if(!HasD50Lch) {
                    // Spectral data is preferred; otherwise D50 Lab is used, and its own chain
                    // decides where that comes from.
                    if(HasSpectral) {
                        var generatedD50Lch = _colorValueFactory.CreateLch(BestSpectral, IlluminantStateTracker.DefaultD50Illuminant);
                        ColorValues.Add(generatedD50Lch);
                    }
                    else if(HasD50LabOrCanGenerate ) {
                        var generatedD50Lch = _colorValueFactory.CreateLch(D50Lab);
                        ColorValues.Add(generatedD50Lch);
                    }
                    else {
                        ThrowCannotProvideAutoColorValue(ColorSpaces.Lch, ColorSpaces.Spectral, ColorSpaces.Lab);
                    }
                }
                return (ColorValueLch)ColorValues[_colorValueKeyProvider.D50LchKey];
            }
        }

        public bool HasSpectral { get { return ColorValues.HasSpectral; } }
        private bool HasSpectralOrCanGenerate { get { return HasSpectral || HasD50LabOrCanGenerate; } }
        /// <summary>
        /// Holds the dictionary's SyncRoot across the check and the add, so two threads that both
        /// find no spectral value do not each generate and add one.
        /// </summary>
        public ColorValueSpectral BestSpectral {
            get {
                ColorValueSpectral bestSpectral;
                lock (ColorValues.SyncRoot) {
                    bestSpectral = (ColorValueSpectral)ColorValues.BestSpectral;
                    if (bestSpectral == null) {
                        // generate best Spectral from Lab
                        if(!HasD50LabOrCanGenerate)
                            ThrowCannotProvideAutoColorValue(ColorSpaces.Spectral, ColorSpaces.Lab);
                        
                        // D50Lab may itself add a value to the dictionary while this lock is held.
                        var newSpectralValue = _colorValueFactory.CreateSpectral(D50Lab);
                        ColorValues.Add(newSpectralValue);
                        bestSpectral = (ColorValueSpectral)newSpectralValue;
                    }
                }

                return bestSpectral;
            }
        }

        public bool HasSrgb { get { return ColorValues.HasSrgb; } }
        private bool HasSrgbOrCanGenerate { get { return HasSrgb || HasSpectralOrCanGenerate; } }
        /// <summary>
        /// HasSpectralOrCanGenerate covers every D50 Lab source, so a color with only CMYK still
        /// yields sRGB: Srgb reads BestSpectral, which builds D50 Lab from CMYK, then spectral data
        /// from that Lab, then sRGB from the spectral data.
        /// </summary>
        public ColorValueRgb Srgb {
            get {
                if(!HasSrgb) {
                    if(!HasSpectralOrCanGenerate)
                        ThrowCannotProvideAutoColorValue(ColorSpaces.sRgb, ColorSpaces.Spectral);

                    var generatedRgb = _colorValueFactory.CreateSrgb(BestSpectral);
                    ColorValues.Add(generatedRgb);
                }
                return (ColorValueRgb)ColorValues.Srgb;
            }
        }

        private void OnColorValuesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            // Count == 1 means this add took the dictionary from empty to one entry; e.g. loading
            // a single stored value fires, while values generated afterwards by these getters
            // (count 2, 3, ...) do not.
            if(e.Action == NotifyCollectionChangedAction.Add 
                && ColorValues.Count == 1) {
                    // For performance, do not trigger when more than one new item is added;
                    //  if we trigger every time a new item is added when more than one is added
                    //  this will also trigger again for any warnings resulting from auto colors.
                NotifyDisplayColorsChanged();
            }
        }

        #region ISelectedIlluminantProvider
        public ISelectedIlluminantProvider IlluminantProvider {
            get { return _illuminantProvider; }
            set {
                // Detaches from the old provider before replacing it; otherwise the old provider
                // would keep calling OnIlluminantChanged. The new value must be non-null because
                // SubscribeToIlluminantChanged dereferences it.
                UnsubscribeFromIlluminantChanged();
                _illuminantProvider = value;
                SubscribeToIlluminantChanged();
            }
        }

        private void SubscribeToIlluminantChanged() {
            _illuminantProvider.PropertyChanged += OnIlluminantChanged;
        }

        private void UnsubscribeFromIlluminantChanged() {
            _illuminantProvider.PropertyChanged -= OnIlluminantChanged;
        }

        /// <summary>
        /// Only a change of the selected illuminant matters, since the display Lab, LCH and RGB
        /// keys are built from it; other property changes on the provider are ignored.
        /// </summary>
        private void OnIlluminantChanged(object sender, PropertyChangedEventArgs e) {
            if(e.PropertyName == PropertyNames.Get<ColorValueAutoProvider>(m => m.IlluminantProvider.SelectedIlluminant))
                NotifyDisplayColorsChanged();
        }
        #endregion

        private void NotifyDisplayColorsChanged() {
            NotifyPropertyChanged(PropertyNames.Get<ColorValueAutoProvider>(m => m.DisplayLab));
            NotifyPropertyChanged(PropertyNames.Get<ColorValueAutoProvider>(m => m.DisplayLch));
            NotifyPropertyChanged(PropertyNames.Get<ColorValueAutoProvider>(m => m.DisplayRgb));
        }

        /// <summary>
        /// Only the DisplayRgb key includes the display index, so Lab and LCH are not re-announced.
        /// </summary>
        private void OnCurrentDisplayIndexChanged() {
            NotifyPropertyChanged(PropertyNames.Get<ColorValueAutoProvider>(m => m.DisplayRgb));
        }

        /// <summary>
        /// True when Lab for the selected illuminant is already stored or spectral data can be
        /// obtained, which covers what GetLabForIlluminant needs to avoid throwing.
        /// </summary>
        private bool HasDisplayLabOrCanGenerate {
            get {
                var selectedIlluminant = _illuminantProvider.SelectedIlluminant;
                var labKeyForIlluminant = _colorValueKeyProvider.GenerateKeyLab(selectedIlluminant);
                return ColorValues.ContainsKey(labKeyForIlluminant)
                    || HasSpectralOrCanGenerate;
            }
        }

        public ColorValueLab DisplayLab {
            get {
                var selectedIlluminant = _illuminantProvider.SelectedIlluminant;
                var labForIlluminant = GetLabForIlluminant(selectedIlluminant);
                return labForIlluminant;
            }
        }

        /// <summary>
        /// Cached per illuminant: switching illuminant gives a new key, and the LCH is generated
        /// from that illuminant's Lab and stored under exactly that key, so the ContainsKey check
        /// finds it on the next read.
        /// </summary>
        public ColorValueLch DisplayLch {
            get {
                var selectedIlluminant = _illuminantProvider.SelectedIlluminant;
                var lchKeyForIlluminant = _colorValueKeyProvider.GenerateKeyLch(selectedIlluminant);
                if(!ColorValues.ContainsKey(lchKeyForIlluminant)) {
                    // Generate Lab for illuminant, generate LCH, put in dictionary
                    if (!HasDisplayLabOrCanGenerate)
                        ThrowCannotProvideAutoColorValue(ColorSpaces.Lch, ColorSpaces.Lab);

                    var generatedLchForIlluminant = _colorValueFactory.CreateLch(DisplayLab);
                    ColorValues.Add(lchKeyForIlluminant, generatedLchForIlluminant);
                    return (ColorValueLch)generatedLchForIlluminant;
                }
                return (ColorValueLch)ColorValues[lchKeyForIlluminant];
            }
        }

        public ColorValueDisplayRgb DisplayRgb {
            get {
                var selectedCurrentDisplayIndex = _currentDisplayIndexProvider.CurrentDisplayIndex;
                var selectedIlluminant = _illuminantProvider.SelectedIlluminant;
                // The key combines display index and illuminant, so two displays under the same
                // illuminant get separate cached entries.
                var displayRgbKeyForIlluminant = _colorValueKeyProvider.GenerateKeyDisplayRgb(selectedCurrentDisplayIndex, selectedIlluminant);
                if(!ColorValues.ContainsKey(displayRgbKeyForIlluminant)) {
                    // Generate Lab for illuminant, generate DisplayRgb for illuminant
                    //  need Lab so we can create out of gamut lab warning
                    if (!HasDisplayLabOrCanGenerate)
                        ThrowCannotProvideAutoColorValue(ColorSpaces.Rgb, ColorSpaces.Lab);

                    var generatedDisplayRgbForIlluminant = _colorValueFactory.CreateDisplayRgb(DisplayLab, selectedCurrentDisplayIndex);
                    ColorValues.Add(displayRgbKeyForIlluminant, generatedDisplayRgbForIlluminant);
                    return (ColorValueDisplayRgb)generatedDisplayRgbForIlluminant;
                }
                return (ColorValueDisplayRgb)ColorValues[displayRgbKeyForIlluminant];
            }
        }

        /// <summary>
        /// Works for any illuminant, not only the selected one, and always generates from
        /// BestSpectral. The final indexer read serves both the cached case and the case where
        /// another thread added the key while this one waited for the lock.
        /// </summary>
        public ColorValueLab GetLabForIlluminant(IlluminantColor illuminant) {
            var labKeyForIlluminant = _colorValueKeyProvider.GenerateKeyLab(illuminant);
            if(!ColorValues.ContainsKey(labKeyForIlluminant)) {
                //  Generate Lab for illuminant from spectral, put in dictionary
                if(!HasSpectralOrCanGenerate)
                    ThrowCannotProvideAutoColorValue(ColorSpaces.Lab, ColorSpaces.Spectral);

                var spectralColorValue = BestSpectral; // just in case BestSpectral generates a dictionary key, which would cause that getter to need the lock we take next
                lock(ColorValues.SyncRoot) {
                    // another thread might have come in here and created this key while we were waiting for the lock
                    if (!ColorValues.ContainsKey(labKeyForIlluminant)) {
                        var generatedLabForIlluminant = _colorValueFactory.CreateLab(spectralColorValue, illuminant);
                        ColorValues.Add(labKeyForIlluminant, generatedLabForIlluminant);
                        return (ColorValueLab)generatedLabForIlluminant;
                    }
                }
            }
            return (ColorValueLab)ColorValues[labKeyForIlluminant];
        }
    }
}
