/*
 * Builds WPF value converters, multi-value converters and validation rules out of lambdas, so
 * bindings can be set up in code without writing a named class for each conversion. The
 * ConverterFactory overloads fill the internal delegate fields of Converter, DualConverter,
 * MultiConverter and ConverterValidator. BindingExtensions then attaches these objects to a
 * Binding, and AddConverterValidator places one ConverterValidator instance in both the validation
 * rules and the converter slot. Each converter casts its incoming objects to its type parameters.
 * It throws NotImplementedException when the delegate a direction needs was never supplied.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace WelroLio.UI.Converters
{
    public static class ConverterFactory
    {
        public static Converter<S, T> New<S, T>(Func<S, T> convert)
        {
            // Only convert is set here, so ConvertBack on the result throws; two-way bindings need
            // the overload that also takes convertBack.
            return new Converter<S, T>(){convert = convert};
        }

        public static DualConverter<S1, S2, T> New<S1, S2, T>(Func<S1, S2, T> convert)
        {
            return new DualConverter<S1, S2, T>() { convert = convert };
        }

        public static MultiConverter<S, T> NewMulti<S, T>(Func<S[], T> convert)
        {
            return new MultiConverter<S, T>() { convert = convert };
        }

        public static Converter<S, T> New<S, T>(Func<S, T> convert, Func<T, S> convertBack)
        {
            return new Converter<S, T>(){convert = convert, convertBack = convertBack};
        }

        public static ConverterValidator<S, T> New<S, T>(Func<S, T> convert, Func<T, S> convertBack, Func<S, string> validator )
        {
            return new ConverterValidator<S, T>(){convert = convert, convertBack = convertBack, validator = validator};
        }
    }

    public static class BindingExtensions
    {
        /// <summary>
        /// Adds the converter to both validation rules & converter slots
        /// Mainly we can't specify both so this just re-uses the same class
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="binding"></param>
        /// <param name="validationConverter"></param>
        /// <returns></returns>
        public static Binding AddConverterValidator<T>(this Binding binding, T validationConverter) where T : ValidationRule, IValueConverter
        {
            // Both calls return the same binding so they can be chained, for example new
            // Binding(path).AddConverterValidator(cv).AddValidation(rule).
            binding.ValidationRules.Add(validationConverter);
            binding.Converter = validationConverter;
            return binding;
        }

        /// <summary>
        /// Add to binding
        /// </summary>
        /// <param name="binding"></param>
        /// <param name="validationRule"></param>
        /// <returns></returns>
        public static Binding AddValidation(this Binding binding, ValidationRule validationRule)
        {
            binding.ValidationRules.Add(validationRule);
            return binding;
        }
    }

    /// <summary>
    /// Generic conversion class
    /// </summary>
    /// <typeparam name="S"></typeparam>
    /// <typeparam name="T"></typeparam>
    public class Converter<S,T> : IValueConverter
    {
        internal Func<S, T> convert;
        internal Func<T, S> convertBack;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (convert == null) throw new NotImplementedException();
            // The direct cast throws InvalidCastException when the value is not an S; a null value
            // gets through only when S is a reference or nullable type.
            var result = convert((S)value);
            return result;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (convertBack == null) throw new NotImplementedException();
            var result = convertBack((T)value);
            return result;
        }
    }

    /// <summary>
    /// Generic Converter that takes two values and converts to a single target
    /// </summary>
    /// <typeparam name="S1"></typeparam>
    /// <typeparam name="S2"></typeparam>
    /// <typeparam name="T"></typeparam>
    public class DualConverter<S1, S2, T> : IMultiValueConverter
    {
        internal Func<S1, S2, T> convert;

        public object Convert(object[] values, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (convert == null) throw new NotImplementedException();
            // For example, if only one value is bound, or either binding is still
            // DependencyProperty.UnsetValue while loading, this returns default(T) (0 for int,
            // null for a reference type) without calling convert.
            if (values == null ||
                values.Length != 2 ||
                values[0] == DependencyProperty.UnsetValue ||
                values[1] == DependencyProperty.UnsetValue)
                return default(T);
            var result = convert((S1)values[0], (S2)values[1]);
            return result;
        }

        /// <summary>
        /// These multi-value converters work one way only; any binding that pushes a value back to
        /// its sources reaches this throw.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Generic multi converter that takes an enumerable of inputs and does a single conversion operation
    /// </summary>
    /// <typeparam name="S"></typeparam>
    /// <typeparam name="T"></typeparam>
    public class MultiConverter<S, T> : IMultiValueConverter
    {
        internal Func<S[], T> convert;
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (convert == null) throw new NotImplementedException();
            // Unlike DualConverter, an unset input returns UnsetValue here, so the target falls
            // back to its FallbackValue or default value.
            if (values.Contains(DependencyProperty.UnsetValue))
                return DependencyProperty.UnsetValue;
            // Cast<S> treats every element as an S, so one value of another type makes enumeration
            // throw InvalidCastException.
            var result = convert(values.Cast<S>().ToArray());
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// A converter/validator that's generic and readily useful for binding
    /// </summary>
    /// <typeparam name="S"></typeparam>
    /// <typeparam name="T"></typeparam>
    public class ConverterValidator<S, T> : ValidationRule, IValueConverter
    {
        internal Func<S, T> convert;
        internal Func<T, S> convertBack;
        internal Func<S, string> validator;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (convert == null)
                throw new NotImplementedException();
            return convert((S)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (convertBack == null)
                throw new NotImplementedException();
            return convertBack((T)value);
        }

        /// <summary>
        /// Validation passes when no validator is set or when the validator returns null; any
        /// non-null string, even an empty one, fails and becomes the error content. For example, a
        /// validator returning "Required" marks the binding invalid with the message "Required".
        /// </summary>
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string message = null;
            if (validator != null)
                message = validator((S)value);
            return new ValidationResult(message == null, message);
        } 
    }
}
