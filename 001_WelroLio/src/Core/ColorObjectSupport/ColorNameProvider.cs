/*
 * Supplies the name, short name, category, note and multi-line description of a colour, choosing
 * between the colour's own data and that of the colour it is bridged to. Bridged data is used only
 * when three things hold: the environment option to show only bridged info is on, the colour's
 * conditions do not allow display of the original, and the colour has both a bridge target and a
 * bridged colour. A customized name always wins for the name and short name, while category and
 * note follow the bridged choice regardless. Setters write through to the wrapped colour.
 */
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ColorObjectSupport
{
    public class ColorNameProvider : IColorNameProvider
    {
        private readonly Color _color;
        private readonly IBridgeEnvironmentOptions _bridgeEnvironmentOptions;

        public ColorNameProvider(Color color, IBridgeEnvironmentOptions bridgeEnvironmentOptions)
        {
            _color = color;
            _bridgeEnvironmentOptions = bridgeEnvironmentOptions;
        }

        /// <summary>
        /// The setter always writes to the wrapped colour, but the getter may still return the
        /// bridged name.
        /// </summary>
        public string Name
        {
            get { return GetName(); }
            set { _color.Name = value; }
        }

        public string DetailedName
        {
            get { return GetName(true); }
        }

        private bool UseOriginalColorName
        {
            // Example: with bridged display active and a customized name, Name still shows the
            // colour's own name.
            get { return _color.IsNameCustomized || !UseBridgedColorName; }
        }

        private string GetName(bool includeColorConditionsName = false)
        {
            if (UseOriginalColorName)
                return _color.Name ?? _color.MeasurementBridgeColorName;

            var bridgeColor = _color.BridgedColor;

            if (!bridgeColor.HasColorConditions)
                return bridgeColor.Name;

            // Only DetailedName appends the conditions name; for example, bridged name "Blue" with
            // conditions "Cond" gives "Blue (Cond)".
            return includeColorConditionsName
                ? $"{bridgeColor.Name} ({bridgeColor.ColorConditions.Name})"
                : bridgeColor.Name;
        }

        /// <summary>
        /// Follows the same own-versus-bridged choice as Name.
        /// </summary>
        public bool NameHasZenviraPrefix
        {
            get
            {
                return UseOriginalColorName
                    ? _color.NameHasZenviraPrefix
                    : _color.BridgedColor.NameHasZenviraPrefix;
            }
        }

        public string Category
        {
            get { return UseBridgedColorName ? _color.BridgedColor.Category : _color.Category; }
            set { _color.Category = value; }
        }

        public bool ShowBridgedCategory
        {
            get { return UseBridgedColorName; }
        }

        private bool UseBridgedColorName
        {
            get { return IsOnlyBridgedColorInfoShown && HasBridgedColor; }
        }

        private bool IsOnlyBridgedColorInfoShown
        {
            get { return _bridgeEnvironmentOptions.IsOnlyBridgedColorInfoShown && !_color.ColorConditions.IsOriginalColorDisplayAllowed; }
        }

        private bool HasBridgedColor
        {
            get { return _color.ColorConditions.HasBridgeToItem && _color.HasBridgedColor; }
        }

        public string ShortName
        {
            get { return UseOriginalColorName ? _color.ShortName ?? _color.MeasurementBridgeColorName : _color.BridgedColor.ShortName; }
        }

        public string Description
        {
            get
            {
                // With bridged display the bridged colour's values are shown, and the bridge info
                // line is added only when the name is customized. Otherwise a bridged colour adds
                // that line to the colour's own values.
                if (UseBridgedColorName)
                    return _color.IsNameCustomized 
                        ? FormatDescription(DetailedName, _color.BridgedColor.AutoColorValues, true, _color.AutoBridgeColorValues.Current) 
                        : FormatDescription(DetailedName, _color.BridgedColor.AutoColorValues, false);

                if (HasBridgedColor)
                    return FormatDescription(DetailedName, _color.AutoColorValues, true, _color.AutoBridgeColorValues.Current);

                // Here no bridged colour exists, so only-bridged mode shows just the name, while
                // normal mode shows the colour's own values.
                return IsOnlyBridgedColorInfoShown 
                    ? Name 
                    : FormatDescription(DetailedName, _color.AutoColorValues, false);
            }
        }

        private static string FormatDescription(string name, IColorValueAutoProvider autoColorValues, bool appendBridgeColorInfo, Bridging.BridgeColorInfo bridgeColorInfo = null)
        {
            string bridgedValue = string.Empty;

            // bridgeColorInfo must be non-null whenever appendBridgeColorInfo is true, and each
            // caller passing true supplies AutoBridgeColorValues.Current.
            if (appendBridgeColorInfo)
                bridgedValue = $"{System.Environment.NewLine}{bridgeColorInfo.BridgedValueDescription}{bridgeColorInfo.BridgedValue}";

            // With no colour values, only the name and the optional bridge line remain.
            if (!autoColorValues.HasValues)
                return $"{name}{bridgedValue}";

            return $"{name}{System.Environment.NewLine}L*a*b* {autoColorValues.DisplayLab.DisplayValueWithIlluminant}" +
                   $"{System.Environment.NewLine}sRGB {autoColorValues.Srgb.DisplayValue}" +
                   $"{System.Environment.NewLine}HTML {autoColorValues.Html.DisplayValue}{bridgedValue}";
        }

        private bool HideBridgedDescriptionAndValue
        {
            // Hidden when there is no bridge target, and in only-bridged mode unless the name is
            // customized, so a customized name keeps the bridge value visible.
            get { return !_color.ColorConditions.HasBridgeToItem || (IsOnlyBridgedColorInfoShown && !_color.IsNameCustomized); }
        }

        public string CurrentLanguageColorNote
        {
            get { return UseBridgedColorName ? _color.BridgedColor.CurrentLanguageColorNote : _color.CurrentLanguageColorNote; }
        }

        public string BridgedValueDescription
        {
            get { return HideBridgedDescriptionAndValue ? null : _color.BridgedValueDescription; }
        }

        public string BridgedValue
        {
            get { return HideBridgedDescriptionAndValue ? null : _color.BridgedValue; }
        }
    }
}
