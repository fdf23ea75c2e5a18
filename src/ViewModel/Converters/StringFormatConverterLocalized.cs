/*
 * Formats a bound value with a translated format string: the converter parameter is a translation
 * key, and its text is filled with the value using the binding's culture.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using AbDefault;

namespace pccleaner.ViewModel.Converters
{
    [ValueConversion(typeof(object), typeof(string))]
    public class StringFormatConverterLocalized : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // UnsetValue passes straight through, so the binding falls back as it normally would.
            if (value == DependencyProperty.UnsetValue)
            {
                return DependencyProperty.UnsetValue;
            }

            // Without a key, the value comes back only if it is already a string; any other type
            // becomes null.
            if (string.IsNullOrWhiteSpace(parameter as string)) return value as string;
            return string.Format(culture, AbstractApplication.Language.GetTranslation((string) parameter), value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion works one way only, so a two-way binding that writes back will throw
            // here.
            throw new NotSupportedException();
        }
    }
}
