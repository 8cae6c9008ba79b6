/*
 * Describes one color space choice for palette export: a name, its color space, any color value
 * keys, and bridge details for items flagged as bridge keys.
 */
namespace WelroLio.Core.ImportExport
{
  using System;
  using System.Collections.Generic;
  using ColorObjects;

  [Serializable]
    public class PaletteExportColorSpaceItem : NamedIdentifiedObjectBase
    {
        #region Constants and Fields

        /// <summary>
        /// Created on first use of ColorValueKeys, so items without keys hold no list.
        /// </summary>
        private IList<string> _colorValueKeys;

        #endregion

        #region Constructors and Destructors

        public PaletteExportColorSpaceItem(string name, string colorValueKey = null, bool isBridgeColorValueKey = false)
        {
            Name = name;
            IsBridgeColorValueKey = isBridgeColorValueKey;

            if (colorValueKey != null)
            {
                AddColorValueKey(colorValueKey);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Bridge items are shown with a "Bridge " prefix before the base text.
        /// </summary>
        public override string ToString()
        {
            if (IsBridgeColorValueKey)
            {
                return "Bridge " + base.ToString();
            }

            return base.ToString();
        }

        #endregion

        #region Public Properties

        public IList<string> ColorValueKeys => _colorValueKeys ?? (_colorValueKeys = new List<string>());

        /// <summary>
        /// Checks the field directly so that asking does not create an empty list.
        /// </summary>
        public bool HasColorValueKeys => (_colorValueKeys != null) && (_colorValueKeys.Count > 0);

        public void AddColorValueKey(string value)
        {
            ColorValueKeys.Add(value);
        }

        /// <summary>
        /// Single-key accessor that returns null when no keys are stored and the key itself when
        /// exactly one is stored. It throws an ApplicationException for two or more, where callers
        /// must use ColorValueKeys instead.
        /// </summary>
        public string ColorValueKey
        {
            get
            {
                if (!HasColorValueKeys)
                {
                    return null;
                }

                if (ColorValueKeys.Count == 1)
                {
                    return ColorValueKeys[0];
                }

                throw new ApplicationException("Cannot use single key to access when multiple keys are stored.");
            }
        }

        public ColorSpaces ColorSpace { get; set; }

        public bool IsBridgeColorValueKey { get; set; }

        public string BridgeInfoKey { get; set; }

        public string BridgeToItemName { get; set; }

        #endregion
    }
}
