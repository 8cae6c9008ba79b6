/*
 * Picks which entries of a color value dictionary stand for a color on screen. Each Display
 * property holds only a string key, and its getter looks that key up in ColorValueDictionary and
 * casts the entry to the expected value type. A null key makes the getter return null without
 * touching the dictionary. Gamut checks live in a separate, lazily built dictionary selected by
 * DisplayGamutInfoKey. The container owns no color values itself, so whoever clones it must point
 * the copy at the right dictionary, as Color.Clone does.
 */
namespace WelroLio.Core.ColorObjects
{
    using System;
    using WelroLio.Core.Utility;

    public class ColorDisplayValueContainer : IColorDisplayValueContainer
    {
        public ColorDisplayValueContainer(IColorValueDictionary colorValueDictionary)
        {
            this.ColorValueDictionary = colorValueDictionary;
        }

        public IColorValueDictionary ColorValueDictionary { get; set; }

        public IColorValueLab DisplayLab
        {
            // The cast is direct, so a key naming an entry of another value type throws
            // InvalidCastException rather than returning null.
            get { return this.DisplayLabKey != null ? (IColorValueLab)this.ColorValueDictionary[this.DisplayLabKey] : null; }
        }

        public string DisplayLabKey { get; set; }

        public IColorValueRgb DisplaySrgb
        {
            get { return this.DisplaySrgbKey != null ? (IColorValueRgb)this.ColorValueDictionary[this.DisplaySrgbKey] : null; }
        }

        public string DisplaySrgbKey { get; set; }

        public IColorValueHtml DisplayHtml
        {
            get { return this.DisplayHtmlKey != null ? (IColorValueHtml)this.ColorValueDictionary[this.DisplayHtmlKey] : null; }
        }

        public string DisplayHtmlKey { get; set; }

        public IColorValueDisplayRgb DisplayRgb
        {
            get { return this.DisplayRgbKey != null ? (IColorValueDisplayRgb)this.ColorValueDictionary[this.DisplayRgbKey] : null; }
        }

        public string DisplayRgbKey { get; set; }

        private IDisplayGamutInfoDictionary _displayGamutInfos;
        public IDisplayGamutInfoDictionary DisplayGamutInfos
        {
            get { return (this._displayGamutInfos ?? (this.GenerateDisplayGamutInfos())); }
        }

        private IDisplayGamutInfoDictionary GenerateDisplayGamutInfos()
        {
            return (this._displayGamutInfos = new DisplayGamutInfoDictionary());
        }

        public string DisplayGamutInfoKey { get; set; }
        public bool HasDisplayGamutInfoKey { get { return this.DisplayGamutInfoKey != null; } }
        public bool? IsOutOfGamutForDisplay
        {
            // An empty bool? means no gamut check has been chosen, which differs from a check that
            // found the color inside the gamut.
            get { return (this.HasDisplayGamutInfoKey) ? new bool?(this.DisplayGamutInfos[this.DisplayGamutInfoKey].IsOutOfGamutForDisplay) : new bool?(); }
        }

        #region Clone Support

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Creates a deep copy of the current instance.
        /// </summary>
        /// <returns></returns>
        public IColorDisplayValueContainer Clone()
        {
            // The copy shares ColorValueDictionary and every key with this instance; only the
            // gamut info dictionary gets a fresh instance, filled from the original's entries.
            ColorDisplayValueContainer newInstance = (ColorDisplayValueContainer)this.MemberwiseClone();

            if (this._displayGamutInfos != null)
            {
                newInstance.GenerateDisplayGamutInfos();
                newInstance.DisplayGamutInfos.AddRange(this.DisplayGamutInfos);
            }
            return newInstance;
        }

        #endregion
    }
}
