/*
 * Holds shared, ready-made WPF converter instances that bindings can reference statically. They
 * range from simple boolean, color and image mappings to chains that feed one converter's output
 * into the next. Static field initializers run once, in textual order, the first time the class is
 * touched. The chained groups further down therefore rely on their parts being declared above
 * them, and the container lookups happen at that moment.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using WelroLio.Core.Config;

namespace WelroLio.UI.Converters
{
    public static class Converters
    {
        public static readonly IValueConverter BooleanReverse =
            ConverterFactory.New<bool, bool>(
                b => !b,
                b => !b);

        public static readonly IValueConverter BooleanToGridLength = new BooleanToGridLengthConverter();

        public static readonly IValueConverter BooleanToVisibility = new BooleanToVisibilityConverter();

        /// <summary>
        /// Unlike BooleanToVisibility, false maps to Hidden, so the element keeps its layout space.
        /// </summary>
        public static readonly IValueConverter BooleanToVisibilityHiding =
            ConverterFactory.New<bool, Visibility>(
                b => (b ? Visibility.Visible : Visibility.Hidden));

        public static readonly IValueConverter ColorToBrush =
            ConverterFactory.New<Color, SolidColorBrush>(
                color => new SolidColorBrush(color),
                brush => brush.Color);

        /// <summary>
        /// Resolved from the injection container once, during type initialization, so the container
        /// must be set up before any binding first reads this class.
        /// </summary>
        public static readonly IValueConverter ImageToStretch = InjectionContainerHolder.GetInstance<IImageToStretchConverter>();

        public static readonly IValueConverter PaletteColorToBrush = InjectionContainerHolder.GetInstance<IColorToBrushConverter>();

        /// <summary>
        /// Created with no image assembly or folder set, so paths resolve under the default
        /// UI/Resources/Images folder.
        /// </summary>
        public static readonly IValueConverter PathToImage = new PathToImageConverter();

        public static readonly IValueConverter Percentage = InjectionContainerHolder.GetInstance<PercentageConverter>();

        public static readonly IValueConverter StringFormat = new StringFormattingConverter();

        public static readonly IValueConverter TextToBoolean = new TextToBooleanConverter();

        public static readonly IValueConverter BooleanToBold =
            ConverterFactory.New<bool, FontWeight>(
                b => b ? FontWeights.Bold : FontWeights.Normal);

        public static readonly ValueConverterGroup BooleanReverseToVisibility =
            new ValueConverterGroup(BooleanReverse, BooleanToVisibility);

        public static readonly ValueConverterGroup BooleanReverseToVisibilityHiding =
            new ValueConverterGroup(BooleanReverse, BooleanToVisibilityHiding);

        public static readonly ValueConverterGroup BooleanReverseToBold =
            new ValueConverterGroup(BooleanReverse, BooleanToBold);

        public static readonly IMultiValueConverter DistributedWidth = new DistributedWidthConverter();

        public static readonly IMultiValueConverter MultiAnd = new MultiBooleanAndConverter();

        /// <summary>
        /// Chains MultiAnd into BooleanToVisibility: for inputs true and false the And yields
        /// false, which becomes Collapsed.
        /// </summary>
        public static readonly MultiConverterGroup MultiAndToVisibility = new MultiConverterGroup(MultiAnd, BooleanToVisibility);

        public static readonly IMultiValueConverter MultiObjectsEqual = new MultiObjectEqualityConverter();

        public static readonly IMultiValueConverter MultiOr = new MultiBooleanOrConverter();

        public static readonly IMultiValueConverter MultiColor = new ColorInfoItemMultiConverter();
    }
}
